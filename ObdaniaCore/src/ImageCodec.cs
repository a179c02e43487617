/*
 * Abstract base for codecs that read an Image from a stream or write one to it, with CanRead and
 * CanWrite telling which directions a codec supports.
 */
namespace Obdania.Core
{
    using System.IO;

    public abstract class ImageCodec
    {
        public abstract bool CanRead { get; }
        public abstract bool CanWrite { get; }

        /// <summary>
        /// Delegates to the abstract overload and discards its fidelity report.
        /// </summary>
        public Image Read(Stream stream)
        {
            ImageFidelity fidelity;
            return this.Read(stream, out fidelity);
        }

        public abstract Image Read(Stream stream, out ImageFidelity fidelity);

        public void Write(Image image, Stream stream)
        {
            ImageFidelity fidelity;
            this.Write(image, stream, out fidelity);
        }

        public abstract void Write(Image image, Stream stream, out ImageFidelity fidelity);
    }
}
