/*
 * Fills a combo box with every value of an enum type and displays each one by its enum name
 * through the control's Format event.
 */
using System;
using System.Windows.Forms;

namespace Obdania.Winforms
{
    public static class EnumComboBox
    {
        public static void Initialize<T>(ComboBox comboBox)
        {
            var type = typeof(T);

            comboBox.Items.Clear();

            foreach (object value in Enum.GetValues(type))
            {
                comboBox.Items.Add(value);
            }

            comboBox.FormattingEnabled = true;
            // The items stay enum values, so SelectedItem can be cast back to T; only the
            // displayed text is the name.
            comboBox.Format += (sender, e) => e.Value = Enum.GetName(type, e.ListItem);
        }
    }
}
