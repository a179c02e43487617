/*
 * Builds an editor panel for an object by reflecting over its public properties, adding one label
 * and one editor per property. Properties are ordered by ParameterAttribute.DisplayIndex. Each
 * then becomes a TrackBar (NumericParameterAttribute), a drop-down (ParameterAttribute on an
 * enum), or an empty placeholder. Every editor is named after its property, and the change
 * handlers use that name to write the new value back before raising ParametersChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obdania.Core;
using Size = System.Drawing.Size;

namespace Obdania.UI
{
    public class ParametersPanel : TableLayoutPanel
    {
        private readonly Type type;
        private readonly PropertyInfo[] props;
        private readonly Object obj;

        public ParametersPanel(Object obj)
        {
            this.obj = obj;
            this.type = obj.GetType();
            this.props = type.GetProperties();

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Dock = DockStyle.Top;
            this.Width = 200;

            // With one column and row growth, each added control takes a new row, so every label
            // sits above its editor.
            RowCount = 0;
            ColumnCount = 1;
            GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            BuildPanel();
        }

        public Object ParameterObject
        {
            get { return obj; }
        }

        public event EventHandler ParametersChanged;

        private void BuildPanel()
        {
            // Attributed properties come first, in ascending DisplayIndex. Array.Sort is not
            // stable, so unattributed properties, which compare equal, have no guaranteed order
            // among themselves.
            Array.Sort(props, CompareProperties);

            foreach (PropertyInfo pInfo in props)
            {
                Label label = new Label();
                label.Text = pInfo.Name + ':';
                label.AutoEllipsis = true;
                label.TextAlign = ContentAlignment.MiddleLeft;
                this.Controls.Add(label);
                Control control = CreateControl(pInfo);
                this.Controls.Add(control);
            }
        }

        private int CompareProperties(PropertyInfo p1, PropertyInfo p2)
        {
            ParameterAttribute p1attr = (ParameterAttribute) Attribute.GetCustomAttribute(p1, typeof(ParameterAttribute));
            ParameterAttribute p2attr = (ParameterAttribute) Attribute.GetCustomAttribute(p2, typeof(ParameterAttribute));

            if (p1attr != null && p2attr != null)
            {
                return p1attr.DisplayIndex.CompareTo(p2attr.DisplayIndex);
            }
            if (p1attr != null)
            {
                return -1;
            }
            if (p2attr != null)
            {
                return 1;
            }
            return 0;
        }

        private Control CreateControl(PropertyInfo p)
        {
            Control control = CreateControlHelper (p);
            // This name is the key both change handlers use to look the property up again.
            control.Name = p.Name;
            return control;
        }


        private Control CreateControlHelper(PropertyInfo p)
        {
            if (Attribute.IsDefined (p, typeof(NumericParameterAttribute))) {
                NumericParameterAttribute numberAttr = (NumericParameterAttribute) Attribute.GetCustomAttribute (p,typeof(NumericParameterAttribute));
                TrackBar newControl = new TrackBar();
                newControl.Minimum = numberAttr.MinValue;
                newControl.Maximum = numberAttr.MaxValue;
                // Minimum and Maximum are set first so the value is checked against the
                // attribute's range. The property must hold an int, and a value outside the range
                // makes TrackBar throw.
                newControl.Value = (int)p.GetValue(obj, null);
                // Gives about ten ticks across the range. For example, 0..255 gives 25, while a
                // range of 5 gives 0, which is raised to 1.
                newControl.TickFrequency = Math.Max(1, (newControl.Maximum - newControl.Minimum) / 10);
                newControl.AutoSize = false;
                newControl.Size = new Size(200,30);

                // The handler is subscribed after the initial value is set, so building the panel
                // does not raise ParametersChanged.
                newControl.ValueChanged += new EventHandler(TrackBarValueChanged);
                return newControl;
            }
            if (Attribute.IsDefined (p, typeof(ParameterAttribute)) && p.PropertyType.IsEnum) {
                ComboBox newControl = new ComboBox();
                newControl.Items.AddRange(p.PropertyType.GetEnumNames());
                newControl.SelectedItem = p.PropertyType.GetEnumName(p.GetValue(obj, null));
                newControl.DropDownStyle = ComboBoxStyle.DropDownList;
                // As with the TrackBar, the handler is attached after the initial selection, so no
                // change event fires while the panel is being built.
                newControl.SelectedValueChanged += new EventHandler (ComboBoxValueChanged);
                return newControl;
            }

            // Keeps the label and editor pairing when a property has no usable attribute; this
            // control edits nothing.
            return new Control ();
        }

        private void TrackBarValueChanged(object sender, EventArgs e)
        {
            var trackBar = (TrackBar) sender;
            SetProperty (trackBar.Name, trackBar.Value);
        }

        private void ComboBoxValueChanged(object sender, EventArgs e)
        {
            var comboBox = (ComboBox) sender;
            string newItem = (string) comboBox.SelectedItem;
            var propInfo = type.GetProperty(comboBox.Name);
            var enumType = propInfo.PropertyType;
            // The selected enum name is parsed back into the property's enum type before it is
            // written.
            SetProperty (comboBox.Name, Enum.Parse(enumType, newItem));
        }

        private void SetProperty(string name, Object value)
        {
            type.GetProperty (name).SetValue (obj, value, null); // set property value
            if (ParametersChanged != null)
            {
                // EventArgs is passed as null, so handlers must not rely on it.
                ParametersChanged (this, null);
            }
        }
    }
}
