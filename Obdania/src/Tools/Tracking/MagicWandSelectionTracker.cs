using System.Drawing;
using Obdania.Editor;
using Obdania.Editor.Commands;

namespace Obdania.Tools.Tracking
{
    /// <summary>
    /// Selects the contiguous area of the active layer whose colour lies within the threshold of
    /// the colour at the clicked point.
    /// </summary>
    sealed class MagicWandSelectionTracker : SelectionTracker
    {
        private readonly Point start;

        internal MagicWandSelectionTracker(Point start)
        {
            this.start = start;
        }

        public override void Track(Point end, bool square)
        {
        }

        public override void Draw(Graphics graphics, Rectangle clipRect)
        {
        }

        /// <summary>
        /// The threshold is a fraction of the full colour range, so 0.1 allows about 25 levels.
        /// </summary>
        public override void Execute(ImageEditorModel model, ISelectionOptions options)
        {
            double zoom = model.View.Zoom;
            var pt = new Core.Point((int)(start.X / zoom), (int)(start.Y / zoom));
            model.Editor.Execute(new SelectContiguousCommand(pt, Core.Pixel8.FromDouble(options.MagicWandThreshold), options.SelectionMode));
        }
    }

    sealed class SelectContiguousCommand : UndoableSelectionCommand
    {
        private readonly Core.Point start;
        private readonly byte threshold;
        private readonly Core.SelectionMode mode;

        internal SelectContiguousCommand(Core.Point start, byte threshold, Core.SelectionMode mode)
        {
            this.start = start;
            this.threshold = threshold;
            this.mode = mode;
        }

        public override string Name
        {
            get { return "Selection"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override void ExecuteInternal(Session session)
        {
            session.Selection.SelectContiguous(start, session.ActiveCompositeLayer.GetCompositeAccessor(), threshold, mode);
        }
    }
}
