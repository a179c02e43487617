/*
 * Collects one brush stroke at a time. BeginPaint sets up a painter, PaintTo queues segments
 * between sampled points, Commit turns the painted canvas into an editor command, and Cancel drops
 * the stroke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Editor.Preview;
using Obdania.Editor.Painting;
using Obdania.Threading;
using System.Drawing.Imaging;
using Point = Obdania.Core.Point;
using Brush = Obdania.Core.Brush;

namespace Obdania.ViewModels {
	public sealed class BrushViewModel : ViewModelBase {

		private readonly ImageEditor editor;
		private readonly Session session;
		private readonly IOverlayTarget overlayTarget;
		private readonly IImageView view;
		private readonly TaskQueue taskQueue;

		private Point? lastPoint;
		private int xSpacing;
		private int ySpacing;
		private LayerPainter painter;

		public BrushViewModel(
			ImageEditor editor,
			Session session,
			IOverlayTarget overlayTarget,
			IImageView view,
			TaskQueue taskQueue) {
			this.editor = editor;
			this.session = session;
			this.overlayTarget = overlayTarget;
			this.view = view;
			this.taskQueue = taskQueue;
		}

		public override void Dispose() {
			base.Dispose();
		}

		public void BeginPaint(BrushType type, int size, double spacing, double opacity, Color color) {
			if (painter != null)
				throw new InvalidOperationException("Already in the middle of a painting operation");
			lastPoint = null;
			Brush brush = Brush.Create(type, size);
			brush.SetColor(color.R, color.G, color.B);
			// Spacing is a fraction of the brush size: 0.25 with a 20-pixel brush gives 5. If it
			// rounds down to 0, every PaintTo call paints.
			xSpacing = (int)(spacing * brush.Width);
			ySpacing = (int)(spacing * brush.Height);
			painter = new LayerPainter(brush);
			painter.Opacity = opacity;
		}

		public void PaintTo(Point pt) {
			// Dividing by zoom maps view coordinates to image coordinates, so at zoom 2 the point
			// (100, 50) becomes (50, 25).
			Point point = new Point((int)(pt.X / view.Zoom), (int)(pt.Y / view.Zoom));
			Point from = lastPoint.GetValueOrDefault(point);
			// The first point paints a segment from itself to itself. Later points paint only
			// after moving at least the spacing along one axis.
			if (lastPoint == null || Math.Abs(from.X - point.X) >= xSpacing || Math.Abs(from.Y - point.Y) >= ySpacing) {
				Paint(from.X, from.Y, point.X, point.Y);
				lastPoint = point;
			}
		}

		private void Paint(int x1, int y1, int x2, int y2) {
			// The local copy keeps the queued work on this stroke's painter even after Commit or
			// Cancel clears the field.
			LayerPainter painter = this.painter;
			taskQueue.Add(() => painter.Paint(x1, y1, x2, y2, xSpacing, ySpacing));
			overlayTarget.SetOverlay(painter.Canvas);
		}

		public void Commit() {
			overlayTarget.ClearOverlay();
			editor.Execute(new BrushCommand(session.ActiveCompositeLayer, painter.Canvas));
			painter = null;
		}

		public void Cancel() {
			overlayTarget.ClearOverlay();
			painter = null;
		}

	}
}
