using System;
using System.Linq;
using System.Windows.Forms;
using Obdania.Core;
using Obdania.Plugin;

namespace Obdania.UI
{
    /// <summary>
    /// Lists every codec and filter class loaded in the program, with the plug-in details its type
    /// carries. Closing only hides the window, since the application shows the same one again.
    /// </summary>
    public sealed class PluginsForm : Form
    {
        public PluginsForm()
        {
            this.Text = "Installed Plug-ins";
            this.ClientSize = new System.Drawing.Size(760, 320);
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            foreach (string column in new[] { "Name", "Class", "Version", "Author", "Location" })
                list.Columns.Add(column);

            // Plug-in classes live in Core or in assemblies that reference it.
            var core = typeof(ImageCodec).Assembly;
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == core || !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.FullName == core.FullName))
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && (typeof(ImageCodec).IsAssignableFrom(t) || typeof(Filter).IsAssignableFrom(t) || typeof(CompositeFilter).IsAssignableFrom(t)));
            foreach (Type type in types)
            {
                PluginInfo info = PluginInfo.ForType(type);
                list.Items.Add(new ListViewItem(new[] { info.Name, info.Id, info.Version, info.Author, info.Location }));
            }
            list.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            this.Controls.Add(list);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
