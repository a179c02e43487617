/*
 * Adapts the shared GDI codec to BMP by supplying ImageFormat.Bmp and reporting the format as not
 * alpha-capable.
 */
using System.Drawing.Imaging;

namespace Obdania.Gdi.Codecs
{
    public sealed class BmpImageCodec : GdiImageCodec
    {
        protected override ImageFormat GdiImageFormat
        {
            get { return ImageFormat.Bmp; }
        }

        protected override bool IsAlphaFormat
        {
            get { return false; }
        }
    }
}
