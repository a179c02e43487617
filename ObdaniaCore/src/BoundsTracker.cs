/*
 * Grows the smallest rectangle that holds every point passed to Include. It reports
 * Rectangle.Empty until the first point arrives.
 */
namespace Obdania.Core
{
    internal class BoundsTracker
    {
        private bool empty = true;
        private int minX = int.MaxValue;
        private int maxX = int.MinValue;
        private int minY = int.MaxValue;
        private int maxY = int.MinValue;

        public Rectangle Bounds
        {
            get
            {
                if (empty)
                {
                    return Rectangle.Empty;
                }
                else
                {
                    // Both extremes are included, so the points (2,3) and (5,3) give a rectangle
                    // at (2,3) with width 4 and height 1.
                    return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
                }
            }
        }

        public void Include(int x, int y)
        {
            minX = System.Math.Min(minX, x);
            maxX = System.Math.Max(maxX, x);
            minY = System.Math.Min(minY, y);
            maxY = System.Math.Max(maxY, y);
            empty = false;
        }
    }
}
