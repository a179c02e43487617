/*
 * Pastes the image from the system clipboard into the editor as a new layer. The image is
 * converted to a core layer and handed to the editor's paste command.
 */
using Obdania.Editor;

namespace Obdania.Commands
{
    sealed class PasteCommand : ICommand
    {
        public string GetDisplayName(ImageEditorModel model)
        {
            return "Paste";
        }

        public bool CanExecute(ImageEditorModel model)
        {
            // Only checks for an image; Execute still handles the clipboard returning null by
            // doing nothing.
            return Winforms.ClipboardAdapter.ContainsImage();
        }

        public void Execute(ImageEditorModel model)
        {
            System.Drawing.Image image = Winforms.ClipboardAdapter.GetImage();

            if ( image != null )
            {
                // Non-bitmap clipboard images are redrawn into a new Bitmap, because the layer
                // converter takes a Bitmap.
                System.Drawing.Bitmap bitmap = image is System.Drawing.Bitmap ? (System.Drawing.Bitmap) image : new System.Drawing.Bitmap( image );
                Obdania.Core.Layer pasteLayer = Gdi.BitmapAdapter.ToLayer( bitmap );
                // The layer holds a copy of the pixels, so both images are released here.
                if ( bitmap != image )
                    bitmap.Dispose();
                image.Dispose();
                model.Editor.Execute( new Obdania.Editor.Commands.PasteCommand( pasteLayer ) );
            }
        }
    }
}
