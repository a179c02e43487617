/*
 * Immutable event data that carries the rectangle of pixels that changed in a layer.
 */
namespace Obdania.Core
{
    public sealed class ContentChangedEventArgs : System.EventArgs
    {
        private readonly Rectangle rect;
        
        public ContentChangedEventArgs(Rectangle rect)
        {
            this.rect = rect;
        }

        public Rectangle Rect
        {
            get { return rect; }
        }
    }
}
