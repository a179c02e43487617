using System.Drawing.Imaging;

using Obdania.Core;

namespace Obdania.Gdi.Codecs
{
    /// <summary>
    /// GIF codec through GDI+ that keeps transparency and reads animated files frame by frame.
    /// </summary>
    public sealed class GifImageCodec : GdiImageCodec
    {
        protected override ImageFormat GdiImageFormat
        {
            get { return ImageFormat.Gif; }
        }

        protected override bool IsAlphaFormat
        {
            get { return true; }
        }

        /// <summary>
        /// Frames are walked along the time dimension, so each animation frame becomes one frame.
        /// </summary>
        protected override FrameDimension FrameDimension
        {
            get { return FrameDimension.Time; }
        }

        /// <summary>
        /// Adds UnsupportedFeatures to the base fidelity loss, so saving reports that descriptive
        /// information may be dropped.
        /// </summary>
        protected override ImageFidelity WriteFidelity
        {
            get { return base.WriteFidelity | ImageFidelity.UnsupportedFeatures; }
        }
    }
}
