/*
 * Pairs an image editor with its view so that commands receive both together.
 */
namespace Obdania
{
    public sealed class ImageEditorModel
    {
        public Obdania.Editor.ImageEditor Editor { get; set; }
        public Obdania.Editor.IImageView View { get; set; }
    }
}
