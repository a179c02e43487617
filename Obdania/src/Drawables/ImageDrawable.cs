/*
 * Draws a settable image stretched to fill the given rectangle. Half-pixel offset mode is used
 * only for the duration of the draw, and the caller's mode is put back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obdania.Drawables
{
    public class ImageDrawable : IDrawable, IDisposable
    {
        public void Dispose()
        {
        }

        public void Draw(Graphics graphics, Rectangle clipRect)
        {
            if (Image == null)
            {
                return;
            }

            var pixelOffsetMode = graphics.PixelOffsetMode;

            try
            {
                graphics.PixelOffsetMode = PixelOffsetMode.Half;

                // Locking on the image instance makes drawing wait for any other code that holds a
                // lock on the same image.
                lock (Image)
                {
                    graphics.DrawImage(Image, clipRect);
                }
            }
            finally
            {
                // Restoring in finally means the Graphics keeps its previous offset mode even if
                // DrawImage throws.
                graphics.PixelOffsetMode = pixelOffsetMode;
            }
        }

        public Image Image { get; set; }
    }
}
