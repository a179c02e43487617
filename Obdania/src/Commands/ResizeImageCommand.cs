/*
 * Lets the user resize the image through a modal dialog. The dialog is filled with the current
 * size, and the editor's resize command runs only when the user confirms.
 */
using Obdania.UI;

namespace Obdania.Commands
{
    sealed class ResizeImageCommand : ICommand
    {
        public string GetDisplayName(ImageEditorModel model)
        {
            return "Resize Image...";
        }

        public bool CanExecute(ImageEditorModel model)
        {
            return true;
        }

        public void Execute(ImageEditorModel model)
        {
            // The using block disposes the dialog whether or not the user confirms.
            using ( ImageSizeDialog dialog = ImageSizeDialog.CreateImageSizeDialog() )
            {
                var originalImageSize = model.View.ImageSize;
                dialog.OriginalWidth = originalImageSize.Width;
                dialog.OriginalHeight = originalImageSize.Height;

                // Cancel or closing the dialog leaves the image untouched and adds no history
                // entry.
                if ( dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
                {
                    model.Editor.Execute( new Obdania.Editor.Commands.ResizeImageCommand( dialog.NewWidth, dialog.NewHeight, dialog.Algorithm ) );
                }
            }
        }
    }
}
