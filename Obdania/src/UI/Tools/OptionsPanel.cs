using System.Drawing;
using System.Windows.Forms;
using Obdania.Winforms;

namespace Obdania.UI.Tools
{
    /// <summary>
    /// A tool's options as a strip of labelled combo boxes, styled like the crop panel. The strip
    /// fills the panel: on Mono a strip that sizes itself stays empty when the panel is shown late.
    /// </summary>
    public abstract class OptionsPanel : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, Padding = new Padding(5, 5, 5, 3), Tag = "tool" };

        protected OptionsPanel()
        {
            this.Size = new Size(720, 42);
            this.Controls.Add(toolStrip);
        }

        /// <summary>
        /// An editable box showing text at first; its value is read with ParsePercent.
        /// </summary>
        protected ToolStripComboBox AddComboBox(string label, string text, params object[] items)
        {
            var comboBox = new ToolStripComboBox();
            comboBox.Items.AddRange(items);
            comboBox.Text = text;
            toolStrip.Items.Add(new ToolStripLabel(label));
            toolStrip.Items.Add(comboBox);
            // Sized once in the strip; Mono leaves out a box sized before it was added.
            comboBox.Size = new Size(60, 25);
            return comboBox;
        }

        /// <summary>
        /// A drop-down list of T's values, the first one selected; SelectedItem is the value.
        /// </summary>
        protected ToolStripComboBox AddEnumComboBox<T>(string label)
        {
            var comboBox = AddComboBox(label, "");
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Size = new Size(120, 25);
            EnumComboBox.Initialize<T>(comboBox.ComboBox);
            comboBox.SelectedIndex = 0;
            return comboBox;
        }
    }
}
