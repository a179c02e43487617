/*
 * Reads an integer percentage from a toolstrip item's text, ignoring trailing percent signs, and
 * clamps it to a range. When the text is empty or not a number, it falls back to a default.
 */
using System.Windows.Forms;

namespace Obdania.Winforms
{
    public static class ComboBoxExtensions
    {
        public static int ParsePercent(this ToolStripItem control, int minValue, int maxValue, int defaultValue)
        {
            string s = control.Text.TrimEnd('%');

            if (s == "")
            {
                return defaultValue;
            }

            int result;

            if (!int.TryParse(s, out result))
            {
                return defaultValue;
            }

            // With range 10..400, "25%" gives 25, "1000%" gives 400 and "abc" gives the default,
            // which is not clamped.
            if (result < minValue)
            {
                result = minValue;
            }
            else if (result > maxValue)
            {
                result = maxValue;
            }

            return result;
        }
    }
}
