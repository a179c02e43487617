using System.Drawing.Imaging;

using Obdania.Core;

namespace Obdania.Gdi.Codecs
{
    /// <summary>
    /// JPEG codec through GDI+; declares no alpha, so transparency is not kept.
    /// </summary>
    public sealed class JpegImageCodec : GdiImageCodec
    {
        protected override ImageFormat GdiImageFormat
        {
            get { return ImageFormat.Jpeg; }
        }

        protected override bool IsAlphaFormat
        {
            get { return false; }
        }

        /// <summary>
        /// Adds UnsupportedFeatures to the base fidelity loss, warning callers that descriptive
        /// information may not survive saving.
        /// </summary>
        protected override ImageFidelity WriteFidelity
        {
            get { return base.WriteFidelity | ImageFidelity.UnsupportedFeatures; }
        }
    }
}
