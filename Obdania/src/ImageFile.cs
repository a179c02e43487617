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
            // The codec writes to memory first and the file is only written once it is done, so
            // a codec that fails partway leaves an existing file as it was.
            using (var stream = new MemoryStream())
            {
                this.codec.Write(image, stream, out fidelity);
                File.WriteAllBytes(this.path, stream.ToArray());
            }
        }
    }
}
