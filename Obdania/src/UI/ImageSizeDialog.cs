/*
 * Lets the user choose a new width, height and resampling algorithm, with the size fields starting
 * at the image's original size; the choices are read back through properties.
 */
using System.Windows.Forms;
using Obdania.Core;

namespace Obdania.UI
{
    /// <summary>
    /// Asks for a new image size, starting from the original, and the resampling algorithm.
    /// </summary>
    public sealed class ImageSizeDialog : SimpleDialog
    {
        private readonly NumericUpDown width, height;
        private readonly ComboBox algorithm;
        /// <summary>
        /// Kept apart from the fields, so the originals stay as set while the user edits width and
        /// height.
        /// </summary>
        private int originalWidth, originalHeight;

        /// <summary>
        /// Private, so instances come only from CreateImageSizeDialog.
        /// </summary>
        private ImageSizeDialog() : base("Resize Image", "OK")
        {
            width = AddSizeRow("Width:");
            height = AddSizeRow("Height:");
            algorithm = AddRow("Resampling:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            algorithm.Items.AddRange(new object[] { "Bilinear", "Nearest Neighbour" });
            algorithm.SelectedIndex = 0;
        }

        public static ImageSizeDialog CreateImageSizeDialog()
        {
            return new ImageSizeDialog();
        }

        /// <summary>
        /// Setting an original size also makes it the new size shown.
        /// </summary>
        public int OriginalWidth
        {
            get { return originalWidth; }
            // Also copies the value into the width field; NumericUpDown throws if the value falls
            // outside the field's range.
            set { originalWidth = value; width.Value = value; }
        }

        public int OriginalHeight
        {
            get { return originalHeight; }
            set { originalHeight = value; height.Value = value; }
        }

        public int NewWidth
        {
            get { return (int)width.Value; }
        }

        public int NewHeight
        {
            get { return (int)height.Value; }
        }

        public ResamplingAlgorithm Algorithm
        {
            // Index 0 is Bilinear and any other index is NearestNeighbour, which matches the order
            // the items are added in the constructor.
            get { return algorithm.SelectedIndex == 0 ? ResamplingAlgorithm.Bilinear : ResamplingAlgorithm.NearestNeighbour; }
        }
    }
}
