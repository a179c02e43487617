/*
 * Scrolls a control by dragging: Begin records the scroll position and the pointer in screen
 * coordinates, and Track sets the scroll position to the start minus the total pointer movement.
 * The cursor is a closed hand during the drag and an open hand otherwise.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obdania.Tools
{
    class PanTool : Tool
    {
        private readonly ScrollableControl trackingControl;
        private readonly ICoordinateMapper coordinateMapper;
        private Cursor cursor;
        private Point scrollStart;
        private Point prev;

        public PanTool(ScrollableControl trackingControl, ICoordinateMapper coordinateMapper)
        {
            this.trackingControl = trackingControl;
            this.coordinateMapper = coordinateMapper;
            this.cursor = ToolCursors.Grab;
        }

        public override bool IsEditingTool
        {
            get { return false; }
        }

        public override Control Panel
        {
            get { return null; }
        }

        public override Cursor Cursor
        {
            get { return cursor; }
        }

        public override void Begin(Point pt)
        {
            Point autoScroll = this.trackingControl.AutoScrollPosition;
            // AutoScrollPosition reads back negative but is set with positive values, hence the
            // negation.
            scrollStart = new Point(-autoScroll.X, -autoScroll.Y);
            prev = this.coordinateMapper.ViewToScreen(pt);
            cursor = ToolCursors.Grabbing;
        }

        public override void Track(System.Drawing.Point pt)
        {
            pt = this.coordinateMapper.ViewToScreen(pt);
            int diffX = pt.X - prev.X;
            int diffY = pt.Y - prev.Y;
            // Scroll start (100, 50) with the pointer moved 30 right and 10 down gives (70, 40).
            trackingControl.AutoScrollPosition = new System.Drawing.Point(scrollStart.X - diffX, scrollStart.Y - diffY);
        }

        public override void Commit()
        {
            this.Cancel();
        }

        public override void Cancel()
        {
            cursor = ToolCursors.Grab;
        }
    }
}
