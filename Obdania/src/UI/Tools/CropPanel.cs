/*
 * Provides a crop toolbar that holds an aspect-ratio preset list, two ratio fields, a swap button,
 * a guides toggle and the crop button. Three handlers keep the preset combo box and the ratio
 * fields in step and share the ignoreEvents flag, so each user action raises AspectRatioChanged
 * once and is not echoed back by the controls the handler itself changes. Owners call
 * GetAspectRatio with the image size to get the current constraint, or null when there is none,
 * and hook CropButton and ShowGuidesChanged directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obdania.Properties;
using Obdania.Tools;

namespace Obdania.UI.Tools
{
    public class CropPanel : UserControl
    {
        /// <summary>
        /// Combo indices of the first two items added in InitializeComponent; every other index is
        /// read as a ratio taken from the two fields.
        /// </summary>
        private const int OriginalAspectRatioIndex = 0;
        private const int UnconstrainedAspectRatioIndex = 1;

        /// <summary>
        /// Set while this panel itself changes the combo box or text boxes, so their change
        /// handlers do not re-enter one another and only one AspectRatioChanged fires per user
        /// action.
        /// </summary>
        private bool ignoreEvents;
        /// <summary>
        /// Backing delegate for AspectRatioChanged, raised only through FireAspectRatioChanged.
        /// </summary>
        private EventHandler aspectRatioChanged;

        public CropPanel()
        {
            this.InitializeComponent();
            // Mono sizes a ToolStripTextBox by its empty text box, to no width, and draws no 3D
            // border, so the ratio fields vanish; a minimum width and a plain border keep them.
            this.aspectRatioX.TextBox.MinimumSize = this.aspectRatioY.TextBox.MinimumSize = new Size(40, 0);
            this.aspectRatioX.BorderStyle = this.aspectRatioY.BorderStyle = BorderStyle.FixedSingle;
            // Runs the selection handler before anyone can subscribe, so the fields start empty.
            this.presetComboBox.SelectedIndex = OriginalAspectRatioIndex;
        }

        /// <summary>
        /// The guides button starts checked and toggles itself on click, so guides are shown by
        /// default.
        /// </summary>
        public bool ShowGuides { get { return this.guidesToolStripButton.Checked; } }

        /// <summary>
        /// Handlers are attached straight to the button's CheckedChanged, so the sender they
        /// receive is the button, not this panel.
        /// </summary>
        public event EventHandler ShowGuidesChanged
        {
            add { this.guidesToolStripButton.CheckedChanged += value; }
            remove { this.guidesToolStripButton.CheckedChanged -= value; }
        }

        /// <summary>
        /// Example: with "Original" and a 640x480 image the result is built from that size, while
        /// with "16:9" selected the fields hold 16 and 9 and "16:9" is parsed.
        /// </summary>
        public AspectRatio GetAspectRatio(Size imageSize)
        {
            switch (this.presetComboBox.SelectedIndex)
            {
                case OriginalAspectRatioIndex:
                    return new AspectRatio(imageSize);

                case UnconstrainedAspectRatioIndex:
                    return null;

                default:
                    try
                    {
                        // Empty or non-numeric fields fail to parse and return null, the same
                        // result as Unconstrained.
                        return AspectRatio.Parse(this.aspectRatioX.Text + ':' + this.aspectRatioY.Text);
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
            }
        }

        public event EventHandler AspectRatioChanged
        {
            add { this.aspectRatioChanged += value; }
            remove { this.aspectRatioChanged -= value; }
        }

        /// <summary>
        /// The panel attaches no Click handler of its own, so the owner decides what cropping does.
        /// </summary>
        public ToolStripItem CropButton { get { return this.cropToolStripButton; } }

        #region Implementation

        private void presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ignoreEvents)
            {
                return;
            }

            // Set before touching the fields, because assigning their text raises TextChanged,
            // which would otherwise switch the combo box to its last item.
            this.ignoreEvents = true;

            switch (this.presetComboBox.SelectedIndex)
            {
                case OriginalAspectRatioIndex:
                case UnconstrainedAspectRatioIndex:
                    // Both fields are cleared because these ratios are not taken from the fields.
                    this.aspectRatioY.Text = this.aspectRatioX.Text = "";
                    break;

                default:
                    // "Custom" does not split into two numbers, so choosing it keeps whatever is
                    // already in the fields; "16:9" fills them with 16 and 9.
                    string[] parts = this.presetComboBox.Text.Split(':');
                    double x, y;
                    if (parts.Length == 2 && double.TryParse(parts[0], out x) && double.TryParse(parts[1], out y))
                    {
                        this.aspectRatioX.Text = x.ToString();
                        this.aspectRatioY.Text = y.ToString();
                    }
                    break;
            }

            this.FireAspectRatioChanged();

            this.ignoreEvents = false;
        }

        private void aspectRatio_TextChanged(object sender, EventArgs e)
        {
            if (this.ignoreEvents)
            {
                return;
            }

            this.ignoreEvents = true;

            // Typing in either field switches the combo box to its last item, so "Custom" must
            // stay last in the item list.
            this.presetComboBox.SelectedIndex = this.presetComboBox.Items.Count - 1;
            this.FireAspectRatioChanged();

            this.ignoreEvents = false;
        }

        private void rotateButton_Click(object sender, EventArgs e)
        {
            if (this.ignoreEvents)
            {
                return;
            }

            this.ignoreEvents = true;

            // The swap changes both fields, but with the flag set the combo box keeps its
            // selection and the event fires only once.
            string temp = this.aspectRatioX.Text;
            this.aspectRatioX.Text = this.aspectRatioY.Text;
            this.aspectRatioY.Text = temp;

            // Example: fields 16 and 9 become 9 and 16 while the combo box still shows "16:9", so
            // GetAspectRatio now parses "9:16".
            this.FireAspectRatioChanged();

            this.ignoreEvents = false;
        }

        private void FireAspectRatioChanged()
        {
            // The delegate is null while nobody is subscribed.
            if (this.aspectRatioChanged != null)
            {
                this.aspectRatioChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The component container is released only on explicit disposal, and base.Dispose then
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor's SelectedIndex assignment depends on this call having already wired
        /// presetComboBox_SelectedIndexChanged, and the combo item order must keep "Original" and
        /// "Unconstrained" first and "Custom" last.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.aspectRatioLabel = new System.Windows.Forms.ToolStripLabel();
            this.presetComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.aspectRatioX = new System.Windows.Forms.ToolStripTextBox();
            this.rotateButton = new System.Windows.Forms.ToolStripButton();
            this.aspectRatioY = new System.Windows.Forms.ToolStripTextBox();
            this.guidesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cropToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aspectRatioLabel,
            this.presetComboBox,
            this.aspectRatioX,
            this.rotateButton,
            this.aspectRatioY,
            this.guidesToolStripButton,
            this.toolStripSeparator1,
            this.cropToolStripButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(5, 5, 5, 3);
            this.toolStrip.Size = new System.Drawing.Size(490, 39);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Tag = "tool";
            this.toolStrip.Text = "toolStrip1";
            // 
            // aspectRatioLabel
            // 
            this.aspectRatioLabel.Name = "aspectRatioLabel";
            this.aspectRatioLabel.Size = new System.Drawing.Size(76, 28);
            this.aspectRatioLabel.Text = "Aspect Ratio:";
            // 
            // presetComboBox
            // 
            this.presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.presetComboBox.Items.AddRange(new object[] {
            "Original",
            "Unconstrained",
            "1:1",
            "4:3",
            "16:9",
            "Custom"});
            this.presetComboBox.Name = "presetComboBox";
            this.presetComboBox.Size = new System.Drawing.Size(100, 31);
            this.presetComboBox.SelectedIndexChanged += new System.EventHandler(this.presetComboBox_SelectedIndexChanged);
            // 
            // aspectRatioX
            // 
            this.aspectRatioX.Name = "aspectRatioX";
            this.aspectRatioX.Size = new System.Drawing.Size(40, 31);
            this.aspectRatioX.TextChanged += new System.EventHandler(this.aspectRatio_TextChanged);
            // 
            // rotateButton
            // 
            this.rotateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.rotateButton.Image = global::Obdania.Properties.Resources.SwapFields;
            this.rotateButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.rotateButton.Name = "rotateButton";
            this.rotateButton.Size = new System.Drawing.Size(28, 28);
            this.rotateButton.Click += new System.EventHandler(this.rotateButton_Click);
            // 
            // aspectRatioY
            // 
            this.aspectRatioY.Name = "aspectRatioY";
            this.aspectRatioY.Size = new System.Drawing.Size(40, 31);
            this.aspectRatioY.TextChanged += new System.EventHandler(this.aspectRatio_TextChanged);
            // 
            // guidesToolStripButton
            // 
            this.guidesToolStripButton.Checked = true;
            this.guidesToolStripButton.CheckOnClick = true;
            this.guidesToolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.guidesToolStripButton.Image = global::Obdania.Properties.Resources.Grid;
            this.guidesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.guidesToolStripButton.Name = "guidesToolStripButton";
            this.guidesToolStripButton.Size = new System.Drawing.Size(90, 28);
            this.guidesToolStripButton.Text = "Guidelines";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // cropToolStripButton
            // 
            this.cropToolStripButton.Image = global::Obdania.Properties.Resources.CropTool;
            this.cropToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cropToolStripButton.Name = "cropToolStripButton";
            this.cropToolStripButton.Size = new System.Drawing.Size(61, 28);
            this.cropToolStripButton.Text = "Crop";
            // 
            // CropPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.toolStrip);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CropPanel";
            this.Size = new System.Drawing.Size(558, 42);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton cropToolStripButton;
        private System.Windows.Forms.ToolStripTextBox aspectRatioX;
        private System.Windows.Forms.ToolStripButton rotateButton;
        private System.Windows.Forms.ToolStripTextBox aspectRatioY;
        private ToolStripComboBox presetComboBox;
        private System.Windows.Forms.ToolStripButton guidesToolStripButton;
        private System.Windows.Forms.ToolStripLabel aspectRatioLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
