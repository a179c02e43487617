using Obdania.Tools.Tracking;
using Obdania.Winforms;
using SelectionMode = Obdania.Core.SelectionMode;
using ToolStripComboBox = System.Windows.Forms.ToolStripComboBox;

namespace Obdania.UI.Tools
{
    /// <summary>
    /// Selection settings. The magic wand threshold is typed as a percentage and read as a
    /// fraction of the full colour range.
    /// </summary>
    public class SelectionPanel : OptionsPanel
    {
        private readonly ToolStripComboBox selectionType, selectionMode, threshold;

        public SelectionPanel()
        {
            selectionType = AddEnumComboBox<SelectionType>("Selection:");
            selectionMode = AddEnumComboBox<SelectionMode>("Mode:");
            threshold = AddComboBox("Threshold:", "10%", "5%", "10%", "20%", "30%", "50%");
        }

        internal SelectionType SelectionType
        {
            get { return (SelectionType)selectionType.SelectedItem; }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)selectionMode.SelectedItem; }
        }

        public double MagicWandThreshold
        {
            get { return threshold.ParsePercent(0, 100, 10) / 100.0; }
        }
    }
}
