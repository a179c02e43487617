/*
 * A crop tracker that keeps its rectangle inside fixed bounds and an optional aspect ratio. It
 * shades everything outside the rectangle and can draw rule-of-thirds guides.
 */
using System.Drawing;

namespace Obdania.Tools.Tracking {
	public class CropTracker : TransformTracker {

		private const int GuideCutoff = 75;

		private static readonly Brush FillBrush = new SolidBrush(Color.FromArgb(96, 0, 0, 0));

		private readonly Rectangle bounds;
		private readonly AspectRatio aspectRatio;

		public CropTracker(Rectangle rect, Rectangle bounds, AspectRatio aspectRatio) : base(rect) {
			this.bounds = bounds;
			this.aspectRatio = aspectRatio;
		}

		public bool DrawGuides { get; set; }
		
		/// <summary>
		/// Oversized sides are clipped to the bounds before an edge is pushed back inside. Example:
		/// with bounds 0,0,100,100, X 90 and width 20 give Right 110, so X becomes 80.
		/// </summary>
		protected override Rectangle ConstrainRectangle(Rectangle rect) {
			rect = base.ConstrainRectangle(rect);

			if (rect.Width > bounds.Width)
				rect.Width = bounds.Width;
			if (rect.X < bounds.X)
				rect.X = bounds.X;
			if (rect.Right > bounds.Right)
				rect.X = bounds.Right - rect.Width;
			if (rect.Height > bounds.Height)
				rect.Height = bounds.Height;
			if (rect.Y < bounds.Y)
				rect.Y = bounds.Y;
			if (rect.Bottom > bounds.Bottom)
				rect.Y = bounds.Bottom - rect.Height;

			if (aspectRatio != null)
				rect = aspectRatio.Constrain(rect);

			return rect;
		}

		protected override void OnDraw(Graphics graphics, Rectangle rect) {
			// Clipping to the bounds minus the rectangle makes the translucent fill darken only
			// the area being cut away. The old clip is restored before the border and handles are
			// drawn.
			using (Region oldClip = graphics.Clip)
			using (Region clipRegion = new Region(this.bounds)) {
				clipRegion.Exclude(rect);
				graphics.Clip = clipRegion;
				graphics.FillRectangle(FillBrush, this.bounds);
				graphics.Clip = oldClip;
			}

			base.OnDraw(graphics, rect);
			
			// Guides are skipped when either side is 75 or less. For a height of 90, the
			// horizontal lines fall at Top+30 and Top+60.
			if (this.DrawGuides && rect.Width > GuideCutoff && rect.Height > GuideCutoff) {
				// Horizontal lines
				graphics.DrawLine(BorderPen, rect.Left, rect.Top + rect.Height / 3, rect.Right, rect.Top + rect.Height / 3);
				graphics.DrawLine(BorderPen, rect.Left, rect.Top + rect.Height * 2 / 3, rect.Right, rect.Top + rect.Height * 2 / 3);

				// Vertical lines
				graphics.DrawLine(BorderPen, rect.Left + rect.Width / 3, rect.Top, rect.Left + rect.Width / 3, rect.Bottom);
				graphics.DrawLine(BorderPen, rect.Left + rect.Width * 2 / 3, rect.Top, rect.Left + rect.Width * 2 / 3, rect.Bottom);
			}
		}

	}
}
