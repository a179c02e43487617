/*
 * Places a composite layer on the system clipboard as a bitmap. The conversion runs on the calling
 * thread, and the clipboard write is marshalled to the synchronization context captured by Init.
 */
using System.Threading;

using Obdania.Core;
using Obdania.Gdi;
using Obdania.Winforms;

namespace Obdania.Commands
{
    sealed class Clipboard : Obdania.Editor.IClipboard
    {
        private SynchronizationContext syncContext;

        /// <summary>
        /// Must be called on the UI thread before calling SetContents.
        /// </summary>
        public void Init()
        {
            syncContext = SynchronizationContext.Current;
        }

        public void SetContents(CompositeLayer layer)
        {
            // Moves the caller's layer to the origin before converting it, so the copied bitmap
            // starts at 0,0.
            layer.MoveTo(0, 0);
            var image = BitmapAdapter.FromLayer(layer);
            // Post is asynchronous: SetContents returns before the clipboard actually holds the
            // image.
            syncContext.Post( state =>
            {
                ClipboardAdapter.SetImage( image );
            }, null );
        }
    }
}
