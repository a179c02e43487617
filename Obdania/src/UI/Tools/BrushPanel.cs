using Obdania.Core;
using Obdania.Winforms;
using ToolStripComboBox = System.Windows.Forms.ToolStripComboBox;

namespace Obdania.UI.Tools
{
    /// <summary>
    /// Brush settings, shared by the brush and eraser tools. Spacing and opacity are typed as
    /// percentages and read as fractions, so "25%" spacing is 0.25 of the brush size.
    /// </summary>
    public class BrushPanel : OptionsPanel
    {
        private readonly ToolStripComboBox brushType, brushSize, spacing, opacity;

        public BrushPanel()
        {
            brushType = AddEnumComboBox<BrushType>("Brush:");
            brushSize = AddComboBox("Size:", "10", "1", "3", "5", "10", "20", "40", "80");
            spacing = AddComboBox("Spacing:", "25%", "10%", "25%", "50%", "100%");
            opacity = AddComboBox("Opacity:", "100%", "25%", "50%", "75%", "100%");
        }

        public BrushType BrushType
        {
            get { return (BrushType)brushType.SelectedItem; }
        }

        /// <summary>
        /// Text that is not a number gives the default; numbers are clamped, as ParsePercent does.
        /// </summary>
        public int BrushSize
        {
            get { return brushSize.ParsePercent(1, 500, 10); }
        }

        public double Spacing
        {
            get { return spacing.ParsePercent(0, 1000, 25) / 100.0; }
        }

        public double Opacity
        {
            get { return opacity.ParsePercent(0, 100, 100) / 100.0; }
        }
    }
}
