/*
 * Selection trackers draw a selection outline during a drag and turn it into an editor command.
 * Create picks the tracker for a selection type. Marquee trackers keep a RectangleTracker of the
 * drag, draw its normalized rectangle with the shared rubber-band painter, and on Execute map it
 * to image coordinates and run either a deselect or the subclass's selection command; the ellipse
 * tracker supplies only its drawing and command.
 */
using System;
using System.Drawing;
using Obdania.Drawables;
using Obdania.Drawing;
using Obdania.Editor;
using Obdania.Editor.Commands;

namespace Obdania.Tools.Tracking
{
    abstract class SelectionTracker : IDrawable, IDisposable
    {
        /// <summary>
        /// One painter is shared by all selection trackers.
        /// </summary>
        protected static readonly RubberbandPainter RubberbandPainter = new RubberbandPainter(4);

        public abstract void Track(Point end, bool square);
        public abstract void Draw(Graphics graphics, Rectangle clipRect);

        public abstract void Execute(ImageEditorModel model, ISelectionOptions options);

        public virtual void Dispose()
        {
        }

        public virtual System.Drawing.Size? TrackingSize
        {
            get { return null; }
        }

        /// <summary>
        /// Both lasso types share one tracker; any type without a case throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static SelectionTracker Create(SelectionType type, Point pt)
        {
            switch (type)
            {
                case SelectionType.Rectangle:
                    return new RectangleSelectionTracker(RubberbandPainter, pt);
                case SelectionType.Ellipse:
                    return new EllipseSelectionTracker(RubberbandPainter, pt);
                case SelectionType.PolygonalLasso:
                case SelectionType.Lasso:
                    // Path and magic-wand trackers take no painter.
                    return new PathSelectionTracker(pt);
                case SelectionType.MagicWand:
                    return new MagicWandSelectionTracker(pt);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }

    abstract class MarqueeSelectionTracker : SelectionTracker
    {
        private readonly RubberbandPainter painter;
        private readonly RectangleTracker tracker;

        internal MarqueeSelectionTracker(RubberbandPainter painter, Point start)
        {
            this.painter = painter;
            // The drag is tracked in view coordinates; Execute converts to image coordinates only
            // at the end.
            this.tracker = new RectangleTracker(start);
        }

        public override System.Drawing.Size? TrackingSize
        {
            // The size of the normalized drag rectangle the outline is drawn from.
            get { return tracker.NormalizedRect.Size; }
        }

        public override void Track(Point end, bool square)
        {
            tracker.Track(end, square);
        }

        public override void Draw(Graphics graphics, Rectangle clipRect)
        {
            Draw(painter, graphics, tracker.NormalizedRect);
        }

        public override void Execute(ImageEditorModel model, ISelectionOptions options)
        {
            Core.Rectangle rect = model.View.ViewToImage(Gdi.RectangleAdapter.Convert(tracker.NormalizedRect));
            // An empty rectangle in image coordinates clears the selection instead of making an
            // empty one.
            if (rect.IsEmpty)
            {
                model.Editor.Execute(new DeselectAllCommand());
            }
            else
            {
                model.Editor.Execute(CreateCommand(rect, options));
            }
        }

        /// <summary>
        /// Subclasses choose the outline shape and the command; the rest of the drag handling is
        /// shared.
        /// </summary>
        protected abstract void Draw(RubberbandPainter painter, Graphics graphics, Rectangle rect);

        protected abstract NewCommand CreateCommand(Core.Rectangle rect, ISelectionOptions options);
    }

    sealed class EllipseSelectionTracker : MarqueeSelectionTracker
    {
        internal EllipseSelectionTracker(RubberbandPainter painter, Point start) : base(painter, start)
        {
        }

        protected override void Draw(RubberbandPainter painter, Graphics graphics, Rectangle rect)
        {
            painter.DrawEllipse(graphics, rect);
        }

        protected override NewCommand CreateCommand(Core.Rectangle rect, ISelectionOptions options)
        {
            // Of the options, only the selection mode is used.
            return new SelectEllipseCommand(rect, options.SelectionMode);
        }
    }
}
