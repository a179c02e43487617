/*
 * Wraps an 8-bit indexed bitmap whose non-zero pixel indices pick from palette entries 1 through
 * stride, which start as a run of white followed by a run of black. Shift rotates those entries by
 * one and assigns the palette back, so each call moves the pattern along the marked pixels without
 * rewriting any pixel data. Entry 0 is fully transparent and Shift never moves it. Dispose frees
 * the bitmap, which the marquee owns from construction.
 */
using System.Drawing.Imaging;

namespace Obdania.Drawing
{
    public class Marquee : System.IDisposable
    {
        private readonly System.Drawing.Bitmap bitmap;
        private readonly ColorPalette palette;
        private readonly int stride;

        public Marquee(System.Drawing.Bitmap bitmap, int stride)
        {
            this.bitmap = bitmap;
            this.palette = bitmap.Palette;
            this.stride = stride;

            InitPalette();
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }

        public System.Drawing.Image Image
        {
            get { return bitmap; }
        }

        /// <summary>
        /// Rotates entries 1..stride left by one: with stride 8, entry 1 moves to slot 8 and
        /// entries 2..8 move to slots 1..7. Assigning the palette back is what puts the rotated
        /// colours into the bitmap.
        /// </summary>
        public void Shift()
        {
            System.Drawing.Color first = palette.Entries[1];

            for (int i = 1; i < stride; ++i)
                palette.Entries[i] = palette.Entries[i + 1];

            palette.Entries[stride] = first;

            bitmap.Palette = palette;
        }

        private void InitPalette()
        {
            palette.Entries[0] = System.Drawing.Color.FromArgb(0);

            // With stride 8, entries 1 to 4 become white and entries 5 to 8 become black, the
            // pattern that Shift then rotates.
            for (int i = 0; i < stride / 2; ++i)
                palette.Entries[i + 1] = System.Drawing.Color.White;

            for (int i = stride / 2; i < stride; ++i)
                palette.Entries[i + 1] = System.Drawing.Color.Black;

            // Mono's GDI+ draws entry 0 transparent only when the palette is flagged as having
            // alpha, a flag with no public setter.
            var flags = typeof(ColorPalette).GetField("_flags", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (flags != null) flags.SetValue(palette, 1);

            bitmap.Palette = palette;
        }
    }
}
