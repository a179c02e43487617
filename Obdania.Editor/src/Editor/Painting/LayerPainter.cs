/*
 * Paints brush dabs into a transparent canvas layer along a line between two points, skipping
 * points closer to the last dab than the spacing. Each Paint call first grows the canvas to cover
 * the brush footprint at both ends, then paints the start point and walks the line.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor.Painting
{
    public sealed class LayerPainter
    {
        private readonly Brush brush;
        private CompositeLayer canvas;

        public LayerPainter(Brush brush)
        {
            this.brush = brush;
            this.canvas = new CompositeLayer();
            canvas.AddAlphaChannel(InitialAlphaContent.Transparent);
        }

        public Layer Canvas
        {
            get { return canvas; }
        }

        public double Opacity
        {
            get { return canvas.Opacity; }
            set { canvas.Opacity = value; }
        }

        public void Paint(int x1, int y1, int x2, int y2, int xSpacing, int ySpacing)
        {
            // The brush is centred on each point: a brush 5 pixels wide at x=10 spans x 8 to 12.
            int xOffset = brush.Width / 2;
            int yOffset = brush.Height / 2;

            Rectangle rect1 = new Rectangle(x1 - xOffset, y1 - yOffset, brush.Width, brush.Height);
            Rectangle rect2 = new Rectangle(x2 - xOffset, y2 - yOffset, brush.Width, brush.Height);
            Rectangle bounds = rect1.Union(rect2);

            Prepare(bounds);
            Update(x1, y1);

            if (x1 != x2 || y1 != y2)
            {
                Bresenham.DrawLine(x1, y1, x2, y2, (x, y) =>
                {
                    // x1 and y1 track the last dab. With a spacing of 1, the start point is
                    // skipped here and every later step paints.
                    if (Math.Abs(x1 - x) >= xSpacing || Math.Abs(y1 - y) >= ySpacing)
                    {
                        Update(x, y);
                        x1 = x;
                        y1 = y;
                    }
                });
            }
        }

        private void Prepare(Rectangle rect)
        {
            // The canvas only grows here: it is cropped to the union of its bounds and the
            // rectangle when it does not already contain the rectangle.
            if (!canvas.Bounds.Contains(rect))
                canvas.Crop(canvas.Bounds.Union(rect));
        }

        private void Update(int x, int y)
        {
            brush.Paint(canvas, x, y);
        }
    }
}
