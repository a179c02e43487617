using System.Drawing;
using System.Windows.Forms;

namespace Obdania.UI
{
    /// <summary>
    /// Shows progress from 0 to 100 while long work runs; it has no buttons and cannot be closed
    /// from its title bar.
    /// </summary>
    public sealed class ProgressForm : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 12), Size = new Size(260, 23) };

        public ProgressForm()
        {
            this.Text = "Working...";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(284, 47);
            this.Controls.Add(progressBar);
        }

        public int Progress
        {
            get { return progressBar.Value; }
            set { progressBar.Value = value; }
        }
    }
}
