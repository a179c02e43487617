using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Editor.Painting;
using Obdania.Threading;
using Obdania.UI.Tools;
using System.Windows.Forms;

using Point = System.Drawing.Point;

namespace Obdania.Tools
{
    /// <summary>
    /// Uses the same cached BrushPanel as the brush tool, so both show the same brush settings.
    /// Erases the active layer along the drag, as one undo step per stroke.
    /// </summary>
    public sealed class EraserTool : Tool
    {
        private readonly BrushPanel panel;
        private readonly ImageEditor editor;
        private readonly Session session;
        private readonly IImageView view;

        private Brush brush;
        private Layer layer;
        private int spacing;
        private Core.Point last;

        public EraserTool(ImageEditor editor, Session session, IImageView view, ToolPanelCache toolPanelCache)
        {
            this.panel = toolPanelCache.GetPanel<BrushPanel>();
            this.editor = editor;
            this.session = session;
            this.view = view;
        }

        public override Control Panel
        {
            get { return panel; }
        }

        public override Cursor Cursor
        {
            get { return ToolCursors.Cross; }
        }

        /// <summary>
        /// Settings are captured once per stroke, as the brush tool does. The command only records
        /// the layer, so the erasing queued after it is undone with it.
        /// </summary>
        public override void Begin(Point pt)
        {
            brush = Brush.Create(panel.BrushType, panel.BrushSize);
            brush.Opacity = panel.Opacity;
            spacing = (int)(panel.Spacing * brush.Width);
            layer = session.ActiveLayer;
            editor.Execute(new EraseCommand(layer));
            last = ToImage(pt);
            Erase(last.X, last.Y);
        }

        /// <summary>
        /// Dabs are placed along the line from the last dab, one spacing step apart.
        /// </summary>
        public override void Track(Point pt)
        {
            Core.Point point = ToImage(pt);
            Bresenham.DrawLine(last.X, last.Y, point.X, point.Y, (x, y) =>
            {
                if (System.Math.Abs(last.X - x) >= spacing || System.Math.Abs(last.Y - y) >= spacing)
                    Erase(x, y);
            });
        }

        /// <summary>
        /// Erasing is done as the drag goes, so nothing is left to do; a cancelled stroke keeps
        /// what it erased, and Undo removes it.
        /// </summary>
        public override void Commit()
        {
        }

        public override void Cancel()
        {
        }

        private Core.Point ToImage(Point pt)
        {
            return new Core.Point((int)(pt.X / view.Zoom), (int)(pt.Y / view.Zoom));
        }

        private void Erase(int x, int y)
        {
            Brush brush = this.brush;
            Layer layer = this.layer;
            TaskQueue.Enqueue(() => brush.Erase(layer, x, y));
            last = new Core.Point(x, y);
        }

        private sealed class EraseCommand : LayerMementoCommand
        {
            public EraseCommand(Layer layer) : base(layer)
            {
            }

            public override string Name
            {
                get { return "Eraser"; }
            }

            /// <summary>
            /// Erasing lowers alpha, so a layer without an alpha channel is given an opaque one.
            /// </summary>
            public override void Execute()
            {
                base.Execute();
                CompositeLayer compositeLayer = Layer as CompositeLayer;
                if (compositeLayer != null && !compositeLayer.HasAlpha)
                    compositeLayer.AddAlphaChannel(InitialAlphaContent.Opaque);
            }
        }
    }
}
