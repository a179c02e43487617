/*
 * Binds the shared GDI codec to TIFF with ImageFormat.Tiff and alpha; unlike GIF, it overrides no
 * frame dimension.
 */
using System.Drawing.Imaging;

namespace Obdania.Gdi.Codecs
{
    public sealed class TiffImageCodec : GdiImageCodec
    {
        protected override ImageFormat GdiImageFormat
        {
            get { return ImageFormat.Tiff; }
        }

        protected override bool IsAlphaFormat
        {
            get { return true; }
        }
    }
}
