/*
 * Binds the shared GDI codec to PNG by supplying ImageFormat.Png and reporting the format as
 * alpha-capable.
 */
using System.Drawing.Imaging;

namespace Obdania.Gdi.Codecs
{
    public sealed class PngImageCodec : GdiImageCodec
    {
        protected override ImageFormat GdiImageFormat
        {
            get { return ImageFormat.Png; }
        }

        protected override bool IsAlphaFormat
        {
            get { return true; }
        }
    }
}
