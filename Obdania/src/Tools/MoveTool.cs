/*
 * Moves content by dragging an outline: Begin turns the layer service's move bounds into view
 * coordinates and adds a MoveTracker, drawn by the shared rubber-band painter, to the drawable
 * container; Track moves it and redraws; Commit maps the outline back to image coordinates and
 * executes a MoveCommand if it moved. Commit and Cancel both remove and dispose the tracker.
 */
using System.Drawing;
using System.Windows.Forms;

using Obdania.Drawables;
using Obdania.Drawing;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Editor.Services;
using Gdi = Obdania.Gdi;
using Core = Obdania.Core;

namespace Obdania.Tools
{
    public sealed class MoveTool : Tool
    {
        /// <summary>
        /// Shared by every MoveTool instance; the outline is drawn in dashes 4 pixels long.
        /// </summary>
        private static readonly RubberbandPainter RubberbandPainter = new RubberbandPainter(4);

        private readonly IDrawableContainer container;
        private readonly LayerService layerService;
        private readonly ImageEditor editor;
        private readonly IImageView view;

        private Tracking.MoveTracker tracker;

        public MoveTool(IDrawableContainer container, LayerService layerService, ImageEditor editor, IImageView view)
        {
            this.container = container;
            this.layerService = layerService;
            this.editor = editor;
            this.view = view;
        }

        public override Control Panel
        {
            get { return null; }
        }

        public override Cursor Cursor
        {
            get { return Cursors.SizeAll; }
        }

        private bool ConstrainMovement
        {
            // Read on every Track, so pressing or releasing Shift mid-drag takes effect at once.
            get { return Control.ModifierKeys.HasFlag(Keys.Shift); }
        }

        public override void Begin(Point pt)
        {
            Rectangle rect = Gdi.RectangleAdapter.Convert(view.ImageToView(layerService.MoveBounds));
            tracker = new Tracking.MoveTracker(RubberbandPainter, rect, pt);
            container.Add(tracker);
        }

        public override void Track(Point pt)
        {
            tracker.Track(pt, ConstrainMovement);
            container.Invalidate();
        }

        public override void Commit()
        {
            Core.Rectangle startRect = layerService.MoveBounds;
            Core.Rectangle endRect = view.ViewToImage(Gdi.RectangleAdapter.Convert(tracker.Rect));
            // An unmoved outline compares equal, so no command is executed.
            if (startRect != endRect)
            {
                // Only the end location is passed; the rectangle's size plays no part.
                editor.Execute(new MoveCommand(endRect.Location));
            }

            End();
        }

        public override void Cancel()
        {
            End();
        }

        private void End()
        {
            // The null check lets End run again or without a Begin.
            if (tracker != null)
            {
                container.Remove(tracker);
                tracker.Dispose();
                tracker = null;
            }
        }
    }
}
