/*
 * Keeps toolbar buttons, each mapped to a value. Setting SelectedButton unchecks the previous
 * button and checks the new one, and SelectedValue looks up the value mapped to the selected
 * button.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obdania.Winforms
{
    public class ToolStripButtonGroup<T>
    {
        private readonly IDictionary<ToolStripButton, T> buttonMap;
        private ToolStripButton selectedButton;

        public ToolStripButtonGroup()
        {
            buttonMap = new Dictionary<ToolStripButton, T>();
        }

        public void Add(ToolStripButton button, T value)
        {
            // Adding a button that is already present replaces its value.
            buttonMap[button] = value;
        }

        public T SelectedValue
        {
            get { return buttonMap[selectedButton]; }
        }

        public ToolStripButton SelectedButton
        {
            get { return selectedButton; }
            set
            {
                if (selectedButton != null)
                    selectedButton.Checked = false;

                selectedButton = value;
                selectedButton.Checked = true;
            }
        }
    }
}
