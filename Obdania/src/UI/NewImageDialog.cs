/*
 * Collects the width, height and starting background for a new image. The constructor adds three
 * rows through the base dialog's row helpers, and the properties read the chosen values back from
 * those controls after the dialog closes.
 */
using System.Windows.Forms;
using Obdania.Editor;
using Obdania.Winforms;

namespace Obdania.UI
{
    public sealed class NewImageDialog : SimpleDialog
    {
        private readonly NumericUpDown width, height;
        private readonly ComboBox background;

        public NewImageDialog() : base("New Image", "OK")
        {
            width = AddSizeRow("Width:");
            height = AddSizeRow("Height:");
            background = AddRow("Background:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Fills the list with the values of SessionFactory.Background and picks the first, so
            // InitialContent has an item to cast even if the user changes nothing.
            EnumComboBox.Initialize<SessionFactory.Background>(background);
            background.SelectedIndex = 0;
        }

        public int ImageWidth
        {
            // Value is a decimal, so the cast drops any fraction; setting a value outside the
            // control's Minimum and Maximum throws ArgumentOutOfRangeException.
            get { return (int)width.Value; }
            set { width.Value = value; }
        }

        public int ImageHeight
        {
            get { return (int)height.Value; }
            set { height.Value = value; }
        }

        public SessionFactory.Background InitialContent
        {
            get { return (SessionFactory.Background)background.SelectedItem; }
        }
    }
}
