/*
 * Tracks a rectangle dragged from a fixed start point. It keeps the raw rectangle, whose width and
 * height may be negative, and a normalized copy with non-negative size covering the same area.
 * Track resizes the raw rectangle to the current point and then refreshes the normalized copy.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Obdania.Tools.Tracking
{
    public class RectangleTracker
    {
        private Rectangle rect, normalizedRect;

        public RectangleTracker(Point start)
        {
            this.rect = new Rectangle(start, Size.Empty);
            UpdateNormalizedRectangle();
        }

        public Rectangle Rect
        {
            get { return this.rect; }
        }

        public Rectangle NormalizedRect
        {
            get { return this.normalizedRect; }
        }

        public void Track(Point end, bool square)
        {
            this.rect.Width = end.X - this.rect.X;
            this.rect.Height = end.Y - this.rect.Y;
            // Square mode copies the signed width into the height. For example, a start of (10,10)
            // and an end of (4,20) give width -6 and height -6, so the square grows up and left
            // and normalizes to (4,4,6,6).
            if (square)
                this.rect.Height = this.rect.Width;
            UpdateNormalizedRectangle();
        }

        public void UpdateNormalizedRectangle()
        {
            this.normalizedRect = this.rect;
            if (this.normalizedRect.Width < 0)
            {
                this.normalizedRect.Width = -this.normalizedRect.Width;
                // Flipping a negative size moves the origin back by the same amount. For example,
                // X 10 with width -6 becomes X 4 with width 6.
                this.normalizedRect.X -= this.normalizedRect.Width;
            }
            if (this.normalizedRect.Height < 0)
            {
                this.normalizedRect.Height = -this.normalizedRect.Height;
                this.normalizedRect.Y -= this.normalizedRect.Height;
            }
        }
    }
}
