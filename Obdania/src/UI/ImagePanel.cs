/*
 * A scrolling WinForms panel that paints a list of drawables over an image view and passes mouse
 * input to a tool controller in view coordinates. Setting View subscribes to its PropertyChanged,
 * so a ViewSize change recomputes layout: the clip rectangle, a centering offset, the scroll
 * extent and the view's viewport. Painting and coordinate mapping apply the same two shifts,
 * scroll position then centering offset, so points handed to the tool match what is drawn. The
 * viewport is refreshed on layout and whenever a paint finds that the scroll position has moved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obdania.Drawables;
using Obdania.Editor;

namespace Obdania.UI
{
    public class ImagePanel : UserControl, IDrawableContainer, ICoordinateMapper
    {
        /// <summary>
        /// Drawn in insertion order on each paint, so later entries paint over earlier ones.
        /// </summary>
        readonly List<IDrawable> drawables;

        public ImagePanel()
        {
            this.DoubleBuffered = true;
            this.drawables = new List<IDrawable>();
        }

        IImageView view;
        public IImageView View
        {
            get
            {
                return this.view;
            }

            set
            {
                // Unbinding before the swap stops the old view from triggering layout on this
                // panel; with a null value, RecomputeLayout returns early and the previous layout
                // stays.
                this.UnbindViewEvents();
                this.view = value;
                this.BindViewEvents();
                this.RecomputeLayout();
            }
        }

        Rectangle clipRect;
        Point offset;

        // tool controller
        public ToolController ToolController { get; set; }

        // events

        void BindViewEvents()
        {
            if (this.view != null)
            {
                this.view.PropertyChanged += this.OnViewPropertyChanged;
            }
        }

        void UnbindViewEvents()
        {
            if (this.view != null)
            {
                this.view.PropertyChanged -= this.OnViewPropertyChanged;
            }
        }

        void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a size change alters layout; other property changes are ignored here.
            if (e.PropertyName == "ViewSize")
            {
                this.RecomputeLayout();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnbindViewEvents();
            }
            base.Dispose(disposing);
        }

        // ICoordinateMapper

        public Point ScreenToView(Point pt)
        {
            // AutoScrollPosition is zero or negative when scrolled, so subtracting it adds the
            // scroll distance; e.g. scrolled 50 to the right (X = -50) with offset 0, screen X 10
            // maps to view X 60.
            pt.X -= this.AutoScrollPosition.X + this.offset.X;
            pt.Y -= this.AutoScrollPosition.Y + this.offset.Y;
            return pt;
        }

        public Point ViewToScreen(Point pt)
        {
            // Exact inverse of ScreenToView.
            pt.X += this.AutoScrollPosition.X + this.offset.X;
            pt.Y += this.AutoScrollPosition.Y + this.offset.Y;
            return pt;
        }

        // input

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.ToolController != null)
            {
                this.ToolController.OnMouseDown(this.ScreenToView(e.Location), e.Button);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.ToolController != null)
            {
                this.ToolController.OnMouseMove(this.ScreenToView(e.Location));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.ToolController != null)
            {
                this.ToolController.OnMouseUp(this.ScreenToView(e.Location));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (this.ToolController != null)
            {
                this.ToolController.OnMouseLeave();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // While a tool is tracking, wheel input is dropped, so neither zoom nor scroll moves
            // the mapping mid-gesture.
            if (this.ToolController != null && this.ToolController.IsTracking)
                return;

            if (ModifierKeys == Keys.Control && view != null)
            {
                // Delta / 120 is integer division: one notch (120) doubles the zoom and -120
                // halves it, while deltas smaller than 120 in magnitude give exponent 0 and leave
                // the zoom unchanged.
                view.Zoom *= Math.Pow(2.0, e.Delta / 120);
            }
            else
            {
                // Without Ctrl the wheel scrolls the panel and raises MouseWheel.
                base.OnMouseWheel(e);
            }
        }

        // layout

        Point autoScrollPosition;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.DesignMode)
                return;

            // Scrolling does not pass through RecomputeLayout, so the viewport is resynced here
            // when the scroll position differs from the one seen at the last paint.
            if (this.autoScrollPosition != this.AutoScrollPosition)
            {
                this.autoScrollPosition = this.AutoScrollPosition;
                this.RecomputeViewportBounds();
            }

            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; // disable (slow) smoothing on Graphics.DrawImage(...)
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

            // The same two shifts as ViewToScreen, so drawables draw in view coordinates.
            e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y); // scrolling affects this
            e.Graphics.TranslateTransform(this.offset.X, this.offset.Y); // aligns document near center

            foreach (var drawable in drawables)
            {
                drawable.Draw(e.Graphics, clipRect);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.RecomputeLayout();
        }

        private void RecomputeLayout()
        {
            if (this.view == null)
                return;

            Core.Size viewSize = view.ViewSize;
            this.clipRect = new Rectangle(0, 0, viewSize.Width, viewSize.Height);

            // Centers the view when the panel is larger; e.g. a panel 800 wide and a view 600 wide
            // give offset 100. When the view is larger, the offset is 0 and scrolling takes over.
            this.offset = new Point(
                Math.Max(0, (this.Width - clipRect.Width) / 2),
                Math.Max(0, (this.Height - clipRect.Height) / 2));

            // Scrollbars appear once the view is larger than the client area.
            this.AutoScrollMinSize = clipRect.Size;

            this.RecomputeViewportBounds();
            this.Invalidate();
        }

        private void RecomputeViewportBounds()
        {
            if (this.view != null)
            {
                // The viewport origin is the negated scroll position, i.e. the scrolled distance,
                // and its size is the control's full size.
                this.view.Viewport = new Core.Rectangle(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y, this.Width, this.Height);
            }
        }

        // IDrawableContainer

        public void Add(IDrawable drawable)
        {
            this.drawables.Add(drawable);
            this.Invalidate();
        }

        public void Remove(IDrawable drawable)
        {
            this.drawables.Remove(drawable);
            this.Invalidate();
        }

        /// <summary>
        /// Explicit implementation routes the interface's repaint request to the control's own
        /// Invalidate.
        /// </summary>
        void IDrawableContainer.Invalidate()
        {
            this.Invalidate();
        }
    }
}
