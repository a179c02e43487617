/*
 * A drawable rectangle that the user resizes by dragging its regions. Move picks the region under
 * the pointer, which sets the cursor. Begin records the press point. Each Track turns the
 * pointer's movement since the last point into a delta, lets the region adjust the rectangle and
 * then constrains the result.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obdania.Drawables;

namespace Obdania.Tools.Tracking {
	public class TransformTracker : IDrawable {

		private static readonly Pen TrackerPen = new Pen(Color.White);
		private static readonly Brush TrackerBrush = new SolidBrush(Color.Black);
		protected static readonly Pen BorderPen = Pens.LightGray;

		private Rectangle rect;
		private TrackerRegion region;
		private Point start;

		public TransformTracker(Rectangle rect) {
			this.rect = rect;
			// The region stays Outside until Move or the owner sets another one.
			this.region = TrackerRegion.Outside;
		}

		public void Dispose() {
		}

		public Rectangle Rectangle {
			get {
				return rect;
			}
		}

		public Cursor Cursor {
			get {
				return region.Cursor;
			}
		}

		internal TrackerRegion Region {
			get {
				return region;
			}
			set {
				region = value;
			}
		}

		public void Begin(Point pt) {
			this.start = pt;
		}

		public void Track(Point pt) {
			Point delta = new Point(pt.X - start.X, pt.Y - start.Y);
			// ConstrainRectangle still sees the old rectangle in the field at this point and
			// compares against it. The start point then moves, so the next delta is measured from
			// here.
			rect = ConstrainRectangle(region.Adjust(rect, delta));
			start = pt;
		}

		public void Move(Point pt) {
			this.region = FindRegion(pt);
		}

		/// <summary>
		/// Keeps both sides at least 8 pixels so the rectangle never collapses. When only the
		/// west or north edge moved, the east or south edge stays where it was.
		/// </summary>
		protected virtual Rectangle ConstrainRectangle(Rectangle rect) {
			// Example: an old X of 10 and width of 20 (Right 30) becoming X 25 and width 5 keeps
			// Right at 30, so X becomes 22 and width becomes 8.
			if (rect.Width < 8) {
				if (rect.X != this.rect.X && rect.Right == this.rect.Right)
					rect.X = rect.Right - 8;
				rect.Width = 8;
			}
			if (rect.Height < 8) {
				if (rect.Y != this.rect.Y && rect.Bottom == this.rect.Bottom)
					rect.Y = rect.Bottom - 8;
				rect.Height = 8;
			}
			return rect;
		}

		private TrackerRegion FindRegion(Point pt) {
			foreach (TrackerRegion region in TrackerRegion.AllRegions) {
				if (region.Contains(rect, pt))
					return region;
			}
			return TrackerRegion.Outside;
		}

		public void Draw(Graphics graphics, Rectangle clipRect) {
			OnDraw(graphics, rect);
		}

		protected virtual void OnDraw(Graphics graphics, Rectangle rect) {
			graphics.DrawRectangle(BorderPen, rect);
			foreach (TrackerRegion region in TrackerRegion.AllRegions) {
				Rectangle handle = region.GetTrackingRectangle(rect);
				graphics.FillRectangle(TrackerBrush, handle);
				graphics.DrawRectangle(TrackerPen, handle);
			}
		}

	}
}
