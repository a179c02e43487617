using System.Windows.Forms;

namespace Obdania.UI
{
    /// <summary>
    /// Asks for one line of text.
    /// </summary>
    public sealed class InputDialog : SimpleDialog
    {
        private readonly TextBox textBox;

        private InputDialog(string title, string prompt, string text, string okText) : base(title, okText)
        {
            textBox = AddRow(prompt, new TextBox { Text = text });
        }

        /// <summary>
        /// Returns the text entered, or null when the dialog is cancelled.
        /// </summary>
        public static string Show(Control owner, string title, string prompt, string text, string okText)
        {
            using (var dialog = new InputDialog(title, prompt, text, okText))
            {
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.textBox.Text : null;
            }
        }
    }
}
