/*
 * Rectangular marquee tracker: draws the tracked area with the rubberband painter and, on commit,
 * yields a rectangle selection command in the current selection mode.
 */
namespace Obdania.Tools.Tracking {
	using Obdania.Drawing;
	using Obdania.Editor;
	using Obdania.Editor.Commands;
	using System.Drawing;

	internal sealed class RectangleSelectionTracker : MarqueeSelectionTracker {

		internal RectangleSelectionTracker(RubberbandPainter painter, Point start)
			: base(painter, start) {
		}

		protected override void Draw(RubberbandPainter painter, Graphics graphics, Rectangle rect) {
			painter.DrawRectangle(graphics, rect);
		}

		/// <summary>
		/// The mode is read from the options at commit, so modifier keys held then decide add or
		/// subtract.
		/// </summary>
		protected override NewCommand CreateCommand(Obdania.Core.Rectangle rect, ISelectionOptions options) {
			return new SelectRectangleCommand(rect, options.SelectionMode);
		}
	}
}
