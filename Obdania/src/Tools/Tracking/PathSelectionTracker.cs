using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Gdi;

namespace Obdania.Tools.Tracking
{
    /// <summary>
    /// Lasso and polygonal lasso: collects the tracked points and selects the polygon they outline,
    /// closed back to the start.
    /// </summary>
    sealed class PathSelectionTracker : SelectionTracker
    {
        private readonly List<Point> points = new List<Point>();

        internal PathSelectionTracker(Point start)
        {
            points.Add(start);
        }

        public override void Track(Point end, bool square)
        {
            points.Add(end);
        }

        public override void Draw(Graphics graphics, Rectangle clipRect)
        {
            if (points.Count > 1)
            {
                using (var path = new GraphicsPath())
                {
                    path.AddLines(points.ToArray());
                    RubberbandPainter.DrawPath(graphics, path);
                }
            }
        }

        /// <summary>
        /// The outline is scaled to image pixels and filled into a mask covering its bounds. With
        /// fewer than three points it encloses nothing, and the selection is cleared, as a plain
        /// click does with the marquee.
        /// </summary>
        public override void Execute(ImageEditorModel model, ISelectionOptions options)
        {
            if (points.Count < 3)
            {
                model.Editor.Execute(new DeselectAllCommand());
                return;
            }

            using (var path = new GraphicsPath())
            {
                path.AddPolygon(points.ToArray());
                float scale = (float)(1 / model.View.Zoom);
                path.Transform(new Matrix(scale, 0, 0, scale, 0, 0));
                Rectangle rect = Rectangle.Round(path.GetBounds());
                rect.Inflate(1, 1);

                using (var bitmap = new Bitmap(rect.Width, rect.Height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.TranslateTransform(-rect.X, -rect.Y);
                        graphics.FillPath(Brushes.White, path);
                    }
                    Core.CompositeLayer mask = BitmapAdapter.ToLayerOpaque(bitmap);
                    mask.MoveTo(rect.X, rect.Y);
                    model.Editor.Execute(new SelectMaskCommand(mask.GetAccessor(Core.ChannelType.Red), options.SelectionMode));
                }
            }
        }
    }

    sealed class SelectMaskCommand : UndoableSelectionCommand
    {
        private readonly Core.Accessor mask;
        private readonly Core.SelectionMode mode;

        internal SelectMaskCommand(Core.Accessor mask, Core.SelectionMode mode)
        {
            this.mask = mask;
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
            session.Selection.SelectMask(mask, mode);
        }
    }
}
