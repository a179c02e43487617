using Obdania.UI.Tools;
using System.Drawing;
using System.Windows.Forms;

namespace Obdania.Tools
{
    /// <summary>
    /// Uses the same cached BrushPanel as the brush tool, so both show the same brush settings.
    /// </summary>
    public sealed class EraserTool : Tool
    {
        private readonly BrushPanel panel;

        public EraserTool(ToolPanelCache toolPanelCache)
        {
            this.panel = toolPanelCache.GetPanel<BrushPanel>();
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
            Track(pt);
        }

        public override void Track(Point pt)
        {
        }

        public override void Commit()
        {
        }

        public override void Cancel()
        {
        }
    }
}
