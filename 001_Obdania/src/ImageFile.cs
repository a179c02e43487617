using System.IO;
using Obdania.Core;

namespace Obdania
{
    /// <summary>
    /// Pairs a file path with the codec that reads and writes its format.
    /// </summary>
    public class ImageFile
    {
        private readonly string path;
        private readonly ImageCodec codec;

        public ImageFile(string path, ImageCodec codec)
        {
            this.path = path;
            this.codec = codec;
        }

        public string Path
        {
            get { return this.path; }
        }

        public bool CanSave
        {
            get { return this.codec.CanWrite; }
        }

        public Image Open(out ImageFidelity fidelity)
        {
            // The stream is closed when reading returns or throws. Read access only, so a
            // read-only file opens too.
            using (var stream = File.OpenRead(this.path))
            {
                return this.codec.Read(stream, out fidelity);
            }
        }

        public void Save(Image image, out ImageFidelity fidelity)
        {
            // FileMode.Create truncates an existing file before the codec writes, so a failed
            // write leaves it damaged or empty.
            using (var stream = File.Open(this.path, System.IO.FileMode.Create))
            {
                this.codec.Write(image, stream, out fidelity);
            }
        }
    }
}
