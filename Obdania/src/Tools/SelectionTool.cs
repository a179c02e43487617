/*
 * Runs the selection tool: each press builds a tracker of the panel's selection type, shows it in
 * the drawable container while the pointer moves, and on commit turns it into a selection command
 * on the model. The tool also serves as the tracker's selection options, reading modifier keys at
 * the moment they are asked for. Begin must precede Track and Commit, which use the tracker it
 * creates; End clears all tracking state.
 */
namespace Obdania.Tools {
	using Obdania;
	using Obdania.Drawables;
	using Obdania.Editor;
	using Obdania.Editor.Commands;
	using Obdania.Tools.Tracking;
	using Obdania.UI.Tools;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;

	public class SelectionTool : Tool, ISelectionOptions {

		private readonly SelectionPanel panel;
		private readonly ImageEditorModel model;
		private readonly IDrawableContainer container;

		private SelectionTracker tracker;
		private bool multiTrack;
		private Point? prevPt;

		public SelectionTool(IDrawableContainer container, ImageEditorModel model, ToolPanelCache toolPanelCache) {
			this.panel = toolPanelCache.GetPanel<SelectionPanel>();
			this.container = container;
			this.model = model;
		}

		public override void Dispose() {
			End();
			base.Dispose();
		}

		public override Control Panel {
			get { return this.panel; }
		}

		public override Cursor Cursor {
			get { return ToolCursors.Cross; }
		}

		public override bool IsMultiTracking {
			get { return multiTrack; }
		}

		public override Size? TrackingSize {
			get { return tracker == null ? null : tracker.TrackingSize; }
		}

		Obdania.Core.SelectionMode ISelectionOptions.SelectionMode {
			get {
				// Control wins over Alt when both are held; with neither, the panel's mode
				// applies.
				if (Control.ModifierKeys.HasFlag(Keys.Control)) {
					return Obdania.Core.SelectionMode.Add;
				}
				if (Control.ModifierKeys.HasFlag(Keys.Alt)) {
					return Obdania.Core.SelectionMode.Subtract;
				}
				return panel.SelectionMode;
			}
		}

		double ISelectionOptions.MagicWandThreshold {
			get { return panel.MagicWandThreshold; }
		}

		private bool ConstrainToSquare {
			get { return Control.ModifierKeys.HasFlag(Keys.Shift); }
		}

		public override void Deactivate() {
			End();
		}

		public override void Begin(Point pt) {
			this.tracker = SelectionTracker.Create(panel.SelectionType, pt);
			container.Add(tracker);
			// Only the polygonal lasso keeps tracking across several clicks, which IsMultiTracking
			// reports to the caller.
			this.multiTrack = panel.SelectionType == SelectionType.PolygonalLasso;
			prevPt = null;
		}

		public override void Track(Point pt) {
			// While multi-tracking, a repeated point, such as a second click at the same spot,
			// ends the polygon instead of adding a vertex.
			if (this.multiTrack && prevPt.HasValue && prevPt == pt) {
				this.multiTrack = false;
			}
			else {
				tracker.Track(pt, ConstrainToSquare);
				container.Invalidate();
				prevPt = pt;
			}
		}

		public override void Commit() {
			tracker.Execute(model, this);

			End();
		}

		public override void Cancel() {
			End();
		}

		private void End() {
			// The null check lets End run more than once, as happens when Commit is followed by
			// Deactivate or Dispose.
			if (tracker != null) {
				container.Remove(tracker);
				tracker.Dispose();
				tracker = null;

				multiTrack = false;
				prevPt = null;
			}
		}
	}
}
