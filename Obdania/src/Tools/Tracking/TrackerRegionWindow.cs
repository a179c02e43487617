/*
 * Defines the hit-test regions of a rectangle that is moved or resized with the mouse: its
 * interior, the area outside it, and eight handles at its corners and edge midpoints. Each region
 * reports the cursor to show and tests whether a point falls on it for the current rectangle.
 * Through Adjust, each region also turns a drag offset into a new rectangle. The handles share one
 * rule: an anchor point inset by half a handle length from the border, hit when the mouse lies
 * within one handle length of it on both axes. The inside and outside regions have no handle box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obdania.Tools.Tracking
{
    /// <summary>
    /// Subclasses only choose the anchor point; both the hit test and the drawn handle box come
    /// from it.
    /// </summary>
    abstract class TrackerHandle : TrackerRegion
    {
        protected abstract Point GetTrackingPoint(Rectangle rect);

        public override bool Contains(Rectangle rect, Point pt)
        {
            Point p = GetTrackingPoint(rect);
            return IsTrackable(p, pt);
        }

        public override Rectangle GetTrackingRectangle(Rectangle rect)
        {
            Point p = GetTrackingPoint(rect);
            // The box is centred on the anchor; e.g. an anchor at (50,20) with a handle length of
            // 8 gives a box from (46,16) to (54,24).
            return new Rectangle(p.X - TrackerRegion.HANDLE_LEN / 2,
                p.Y - TrackerRegion.HANDLE_LEN / 2,
                TrackerRegion.HANDLE_LEN,
                TrackerRegion.HANDLE_LEN);
        }

        /// <summary>
        /// The hit zone reaches a full handle length from the anchor, twice as far as the drawn
        /// box, so a handle can be grabbed slightly outside its box.
        /// </summary>
        private bool IsTrackable(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) <= TrackerRegion.HANDLE_LEN &&
                Math.Abs(a.Y - b.Y) <= TrackerRegion.HANDLE_LEN;
        }
    }

    class TrackerRegionInside : TrackerRegion
    {
        public override Cursor Cursor { get { return Cursors.SizeAll; } }

        public override bool Contains(Rectangle rect, Point pt)
        {
            // Shrinking by a handle length keeps the interior clear of the edge handles; e.g. a
            // 100x60 rect at (0,0) with length 8 leaves 8..92 by 8..52.
            rect.Inflate(-HANDLE_LEN, -HANDLE_LEN);
            return rect.Contains(pt);
        }

        public override Rectangle GetTrackingRectangle(Rectangle rect)
        {
            return Rectangle.Empty;
        }

        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            // Dragging the interior moves the rectangle without changing its size.
            rect.Offset(delta);
            return rect;
        }
    }

    class TrackerRegionOutside : TrackerRegion
    {
        public override Cursor Cursor { get { return Cursors.No; } }

        public override bool Contains(Rectangle rect, Point pt)
        {
            // Only points beyond the rectangle grown by one handle length count as outside, and
            // Adjust leaves the rectangle unchanged.
            rect.Inflate(HANDLE_LEN, HANDLE_LEN);
            return !rect.Contains(pt);
        }

        public override Rectangle GetTrackingRectangle(Rectangle rect)
        {
            return Rectangle.Empty;
        }

        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            return rect;
        }
    }

    class TrackerRegionNW : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNWSE; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Left + HANDLE_LEN / 2, rect.Top + HANDLE_LEN / 2);
        }

        /// <summary>
        /// The origin follows the delta and the size shrinks by the same amount, so the
        /// bottom-right corner stays put; e.g. (10,10,100,50) dragged by (5,-3) becomes
        /// (15,7,95,53).
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.X += delta.X;
            rect.Y += delta.Y;
            rect.Width -= delta.X;
            rect.Height -= delta.Y;
            return rect;
        }
    }

    class TrackerRegionN : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNS; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            // The midpoint uses integer division, so for an odd width it rounds toward zero.
            return new Point((rect.Left + rect.Right) / 2, rect.Top + HANDLE_LEN / 2);
        }

        /// <summary>
        /// Only the top edge moves; the height changes by the opposite amount, so the bottom stays
        /// fixed.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.Y += delta.Y;
            rect.Height -= delta.Y;
            return rect;
        }
    }

    class TrackerRegionNE : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNESW; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Right - HANDLE_LEN / 2, rect.Top + HANDLE_LEN / 2);
        }

        /// <summary>
        /// The top edge follows delta.Y and the right edge follows delta.X, while the left and
        /// bottom edges stay fixed.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.Y += delta.Y;
            rect.Width += delta.X;
            rect.Height -= delta.Y;
            return rect;
        }
    }

    class TrackerRegionW : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeWE; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Left + HANDLE_LEN / 2, (rect.Top + rect.Bottom) / 2);
        }

        /// <summary>
        /// The left edge moves and the width makes up the difference, so the right edge stays
        /// fixed.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.X += delta.X;
            rect.Width -= delta.X;
            return rect;
        }
    }

    class TrackerRegionE : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeWE; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Right - HANDLE_LEN / 2, (rect.Top + rect.Bottom) / 2);
        }

        /// <summary>
        /// Only the right edge moves.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.Width += delta.X;
            return rect;
        }
    }

    class TrackerRegionSW : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNESW; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Left + HANDLE_LEN / 2, rect.Bottom - HANDLE_LEN / 2);
        }

        /// <summary>
        /// The left edge and the bottom move, while the right edge and the top stay fixed.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.X += delta.X;
            rect.Width -= delta.X;
            rect.Height += delta.Y;
            return rect;
        }
    }

    class TrackerRegionS : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNS; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point((rect.Left + rect.Right) / 2, rect.Bottom - HANDLE_LEN / 2);
        }

        /// <summary>
        /// Only the bottom edge moves.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.Height += delta.Y;
            return rect;
        }
    }

    class TrackerRegionSE : TrackerHandle
    {
        public override Cursor Cursor { get { return Cursors.SizeNWSE; } }

        protected override Point GetTrackingPoint(Rectangle rect)
        {
            return new Point(rect.Right - HANDLE_LEN / 2, rect.Bottom - HANDLE_LEN / 2);
        }

        /// <summary>
        /// The origin stays fixed while both sizes grow by the delta.
        /// </summary>
        public override Rectangle Adjust(Rectangle rect, Point delta)
        {
            rect.Width += delta.X;
            rect.Height += delta.Y;
            return rect;
        }
    }
}
