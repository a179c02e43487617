/*
 * Paints a light-gray and white checkerboard inside a rectangle, with a one-pixel light-gray frame
 * around it. The constructor builds a tile of two by two cells once and wraps it in a texture
 * brush. Each draw call re-anchors that brush at the rectangle's corner, so the pattern starts in
 * the same phase wherever the rectangle sits. Dispose releases the pen and the brush.
 */
using System;
using System.Drawing;

namespace Obdania.Drawing
{
    public class CheckerboardPainter : IDisposable
    {
        private readonly Pen pen;
        private readonly TextureBrush brush;

        public CheckerboardPainter(int gridSize)
        {
            pen = new Pen(Color.LightGray);
            // The brush keeps its own copy of the pattern, so the pattern is released at once.
            using (Image pattern = CreateCheckerboardPattern(gridSize))
            {
                brush = new TextureBrush(pattern);
            }
        }

        public void Dispose()
        {
            pen.Dispose();
            brush.Dispose();
        }

        public void DrawCheckerboard(Graphics g, Rectangle rect)
        {
            // The frame is drawn one pixel outside rect on every side, so the fill below does not
            // cover it; e.g. rect (10,10,100,50) gets a frame from (9,9) to (110,60).
            g.DrawRectangle(pen, rect.X - 1, rect.Y - 1, rect.Width + 1, rect.Height + 1);

            // Resetting before translating stops offsets from earlier calls from adding up.
            brush.ResetTransform();
            brush.TranslateTransform(rect.X, rect.Y);

            g.FillRectangle(brush, rect);
        }

        private static Image CreateCheckerboardPattern(int size)
        {
            // The tile is two cells square, white with gray top-left and bottom-right cells; e.g.
            // gridSize 8 gives a 16x16 bitmap, which the caller owns.
            var image = new Bitmap(size * 2, size * 2);

            using (Brush gray = new SolidBrush(Color.LightGray))
            using (Brush white = new SolidBrush(Color.White))
            using (var g = Graphics.FromImage(image))
            {
                g.FillRectangle(white, 0, 0, size * 2, size * 2);
                g.FillRectangle(gray, 0, 0, size, size);
                g.FillRectangle(gray, size, size, size, size);
            }

            return image;
        }
    }
}
