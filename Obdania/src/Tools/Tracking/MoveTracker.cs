using System;
using System.Drawing;
using Obdania.Drawables;
using Obdania.Drawing;

namespace Obdania.Tools.Tracking
{
    /// <summary>
    /// Moves a rectangle outline by the distance dragged from the start point.
    /// </summary>
    sealed class MoveTracker : IDrawable
    {
        private readonly RubberbandPainter painter;
        private readonly Rectangle start;
        private readonly Point origin;

        public MoveTracker(RubberbandPainter painter, Rectangle rect, Point origin)
        {
            this.painter = painter;
            this.start = this.Rect = rect;
            this.origin = origin;
        }

        public Rectangle Rect { get; private set; }

        /// <summary>
        /// Constrained, only the longer of the two movements applies, so the outline moves
        /// straight across or straight up and down.
        /// </summary>
        public void Track(Point pt, bool constrain)
        {
            int dx = pt.X - origin.X;
            int dy = pt.Y - origin.Y;
            if (constrain)
            {
                if (Math.Abs(dx) >= Math.Abs(dy))
                    dy = 0;
                else
                    dx = 0;
            }
            Rect = new Rectangle(start.X + dx, start.Y + dy, start.Width, start.Height);
        }

        public void Draw(Graphics graphics, Rectangle clipRect)
        {
            painter.DrawRectangle(graphics, Rect);
        }

        /// <summary>
        /// The painter is shared and belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
