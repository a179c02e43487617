/*
 * Draws a checkerboard of 8-pixel squares over the given clip rectangle by passing each Draw call
 * to a CheckerboardPainter it creates once and frees on Dispose.
 */
using System.Drawing;
using Obdania.Drawing;

namespace Obdania.Drawables
{
    public class GridDrawable : IDrawable, System.IDisposable
    {
        private const int CheckerboardSize = 8;

        private readonly CheckerboardPainter gridPainter;

        public GridDrawable()
        {
            gridPainter = new CheckerboardPainter(CheckerboardSize);
        }

        public void Dispose()
        {
            gridPainter.Dispose();
        }

        public void Draw(Graphics graphics, Rectangle clipRect)
        {
            gridPainter.DrawCheckerboard(graphics, clipRect);
        }
    }
}
