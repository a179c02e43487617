/*
 * Paints through a BrushViewModel with settings from the cached BrushPanel: Begin starts a stroke
 * with the panel's type, size, spacing and opacity plus the current foreground colour, Track
 * extends it to each pointer position, and Commit or Cancel ends it.
 */
using System.Drawing;
using System.Windows.Forms;

using Obdania.Core;
using Obdania.UI.Tools;
using Obdania.ViewModels;

using Point = System.Drawing.Point;

namespace Obdania.Tools
{
    public sealed class BrushTool : Tool
    {
        private readonly BrushViewModel viewModel;
        private readonly BrushPanel panel;
        private readonly IColorProvider colorProvider;

        public BrushTool(BrushViewModel viewModel, IColorProvider colorProvider, ToolPanelCache toolPanelCache)
        {
            this.viewModel = viewModel;
            this.panel = toolPanelCache.GetPanel<BrushPanel>();
            this.colorProvider = colorProvider;
        }

        public override Control Panel
        {
            get { return panel; }
        }

        public override Cursor Cursor
        {
            get { return ToolCursors.Cross; }
        }
        
        public override void Begin(Point pt)
        {
            // Settings are read once per stroke, so panel changes apply from the next stroke.
            viewModel.BeginPaint(panel.BrushType, panel.BrushSize, panel.Spacing, panel.Opacity, colorProvider.ForegroundColor);
            // The start point is painted to before any movement.
            Track(pt);
        }     
        
        public override void Track(Point pt)
        {
            viewModel.PaintTo(new Core.Point(pt.X, pt.Y));
        }
        
        public override void Commit()
        {
            viewModel.Commit();
        }
        
        public override void Cancel()
        {
            viewModel.Cancel();
        }
    }
}
