/*
 * Describes an integer rectangle by its corner and size, with Right and Bottom one past the last
 * column and row. Contains, Intersection and Union are all built on those half-open edges, and
 * every method returns a new value rather than changing this one. Empty has all four fields zero,
 * but IsEmpty is true for any zero or negative width or height, so a rectangle can be empty
 * without being equal to Empty.
 */
using System;

namespace Obdania.Core
{
    /// <summary>
    /// An immutable rectangle; Right and Bottom are exclusive, and operations return new values.
    /// </summary>
    public struct Rectangle
    {
        public static readonly Rectangle Empty = new Rectangle(0, 0, 0, 0);

        private readonly int x;
        private readonly int y;
        private readonly int width;
        private readonly int height;

        public Rectangle(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rectangle(Point location, Size size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public int X { get { return x; } }

        public int Y { get { return y; } }

        public int Width { get { return width; } }

        public int Height { get { return height; } }

        public int Left { get { return x; } }

        public int Top { get { return y; } }

        /// <summary>
        /// With x 2 and width 6, Right is 8, so the columns covered are 2 through 7.
        /// </summary>
        public int Right { get { return x + width; } }

        public int Bottom { get { return y + height; } }

        public Point Location { get { return new Point(x, y); } }

        public Size Size { get { return new Size(width, height); } }

        public bool IsEmpty
        {
            // A negative width or height also counts as empty, so such a rectangle covers no
            // pixel.
            get { return width <= 0 || height <= 0; }
        }

        public bool Contains(Point pt)
        {
            // Half-open test: with X 0 and Width 4, points 0 to 3 are inside and 4 is not.
            return pt.X >= Left && pt.X < Right && pt.Y >= Top && pt.Y < Bottom;
        }

        /// <summary>
        /// An empty rectangle holds no pixel, so every rectangle contains it.
        /// </summary>
        public bool Contains(Rectangle rect)
        {
            // && binds tighter than ||, so an empty rect returns true before any edge is compared,
            // wherever it sits.
            return rect.IsEmpty || rect.Left >= Left && rect.Right <= Right && rect.Top >= Top && rect.Bottom <= Bottom;
        }

        /// <summary>
        /// The common area of both rectangles, or Empty where they do not overlap.
        /// </summary>
        public Rectangle Intersection(Rectangle rect)
        {
            int left = Math.Max(Left, rect.Left);
            int top = Math.Max(Top, rect.Top);
            int right = Math.Min(Right, rect.Right);
            int bottom = Math.Min(Bottom, rect.Bottom);
            // Touching edges give no overlap: (0,0,4,4) with (4,0,4,4) gives left 4 and right 4,
            // so the result is Empty.
            if (right <= left || bottom <= top)
            {
                return Empty;
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// The smallest rectangle that holds both; an empty rectangle adds nothing.
        /// </summary>
        public Rectangle Union(Rectangle rect)
        {
            // Empty inputs are dropped first so that their position cannot stretch the result;
            // (2,2,3,3) joined with a zero-size rectangle at (0,0) stays (2,2,3,3).
            if (rect.IsEmpty)
            {
                return this;
            }
            if (IsEmpty)
            {
                return rect;
            }
            int left = Math.Min(Left, rect.Left);
            int top = Math.Min(Top, rect.Top);
            // (0,0,4,4) with (6,6,2,2) gives left 0 and top 0, right max(4, 8) = 8 and bottom 8,
            // so the result is (0,0,8,8).
            return new Rectangle(left, top, Math.Max(Right, rect.Right) - left, Math.Max(Bottom, rect.Bottom) - top);
        }

        /// <summary>
        /// Keeps the width and height and replaces only the corner.
        /// </summary>
        public Rectangle MoveTo(int x, int y)
        {
            return new Rectangle(x, y, width, height);
        }

        public static bool operator ==(Rectangle a, Rectangle b)
        {
            // Compares all four fields exactly, so two empty rectangles at different places are
            // not equal.
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Rectangle a, Rectangle b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && this == (Rectangle)obj;
        }

        public override int GetHashCode()
        {
            // Mixes the four fields with the factor 31; in C#'s default unchecked context,
            // overflow wraps around instead of throwing.
            return ((x * 31 + y) * 31 + width) * 31 + height;
        }

        public override string ToString()
        {
            return "{X=" + x + ", Y=" + y + ", Width=" + width + ", Height=" + height + "}";
        }
    }
}
