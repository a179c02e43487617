/*
 * Exposes the image size and a crop action: it relays image Bounds changes as an ImageSize change
 * notification and submits crops as commands through the editor.
 */
using Obdania.Editor.Commands;
using Obdania.Core;
using System.ComponentModel;

namespace Obdania.Editor.Services
{
    public sealed class ImageService : EditorServiceBase
    {
        private readonly Image image;
        private readonly ImageEditor editor;

        public ImageService(Image image, ImageEditor editor)
        {
            this.image = image;
            this.editor = editor;
            image.PropertyChanged += OnImagePropertyChanged;
        }

        public override void Dispose()
        {
            // This pairs with the constructor's subscription; without it, the image's event would
            // keep a reference to this service.
            image.PropertyChanged -= OnImagePropertyChanged;
            base.Dispose();
        }

        private void OnImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Bounds")
                MarshalRaisePropertyChanged("ImageSize");
        }

        public Size ImageSize
        {
            get { return image.Size; }
        }

        public void CropImage(Rectangle rect)
        {
            // A crop to the current bounds changes nothing, so no command is queued.
            if (rect == image.Bounds)
                return;

            Command command = new CropCommand(image, rect);
            editor.Execute(command);
        }
    }
}
