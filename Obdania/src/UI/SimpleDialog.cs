using System.Drawing;
using System.Windows.Forms;

namespace Obdania.UI
{
    /// <summary>
    /// A fixed dialog of labelled rows above OK and Cancel buttons; Enter and Escape press them.
    /// </summary>
    public abstract class SimpleDialog : Form
    {
        private int rows;

        protected SimpleDialog(string title, string okText)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = this.MaximizeBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(282, 52);

            // Anchored to the bottom, the buttons move down as rows make the dialog taller; they
            // come last in tab order, so the first row has the focus.
            var ok = new Button { Text = okText, DialogResult = DialogResult.OK, Location = new Point(114, 17), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, TabIndex = 100 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 17), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, TabIndex = 101 };
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Controls.AddRange(new Control[] { ok, cancel });
        }

        protected T AddRow<T>(string label, T control) where T : Control
        {
            int y = 12 + 30 * rows++;
            this.Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), AutoSize = true });
            control.SetBounds(110, y, 160, control.Height);
            this.Controls.Add(control);
            this.ClientSize = new Size(282, 52 + 30 * rows);
            return control;
        }

        /// <summary>
        /// A width or height box; the control itself refuses values outside 1 to 10000.
        /// </summary>
        protected NumericUpDown AddSizeRow(string label)
        {
            return AddRow(label, new NumericUpDown { Minimum = 1, Maximum = 10000 });
        }
    }
}
