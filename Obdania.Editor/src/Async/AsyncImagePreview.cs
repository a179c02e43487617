/*
 * Wraps another image preview and merges its content changes. The first change after a raise
 * queues one RaisePreviewChanged on the task queue. Later changes only widen the pending rectangle
 * until that task runs. Selection changes are passed on at once, unchanged, and every read is
 * handed straight to the wrapped preview.
 */
using Obdania.Core;
using Obdania.Editor.Preview;
using Obdania.Threading;

namespace Obdania.Async
{
    /// <summary>
    /// Gathers the preview's changes and raises them as one PreviewChanged on the task queue,
    /// after the work that made them, so one command gives one update of the picture.
    /// </summary>
    public sealed class AsyncImagePreview : IImagePreview
    {
        private readonly IImagePreview preview;
        private readonly TaskQueue taskQueue;
        /// <summary>
        /// Union of the changes not yet raised; empty means no raise is queued.
        /// </summary>
        private Rectangle changedRect;

        public AsyncImagePreview(IImagePreview preview, TaskQueue taskQueue)
        {
            this.preview = preview;
            this.taskQueue = taskQueue;
            preview.PreviewChanged += OnPreviewChanged;
            preview.PreviewSelectionChanged += OnPreviewSelectionChanged;
        }

        public event ContentChangedEventHandler PreviewChanged;
        public event ContentChangedEventHandler PreviewSelectionChanged;

        private void OnPreviewChanged(object sender, ContentChangedEventArgs e)
        {
            // Queue only on the first change of a batch: two changes before the task runs give one
            // event whose rectangle covers both.
            if (changedRect.IsEmpty)
                taskQueue.Add(RaisePreviewChanged);
            changedRect = changedRect.Union(e.Rect);
        }

        private void RaisePreviewChanged()
        {
            var args = new ContentChangedEventArgs(changedRect);
            // Reset after the arguments are built and before handlers run, so a change raised
            // during a handler queues a fresh raise.
            changedRect = Rectangle.Empty;
            ContentChangedEventHandler handler = PreviewChanged;
            if (handler != null)
                handler(this, args);
        }

        private void OnPreviewSelectionChanged(object sender, ContentChangedEventArgs e)
        {
            ContentChangedEventHandler handler = PreviewSelectionChanged;
            if (handler != null)
                handler(this, e);
        }

        public object SyncRoot
        {
            get { return preview.SyncRoot; }
        }

        public Rectangle RenderedBounds
        {
            get { return preview.RenderedBounds; }
        }

        public CompositeAccessor GetPreviewAccessor(Rectangle rect)
        {
            return preview.GetPreviewAccessor(rect);
        }

        public Accessor GetPreviewSelectionAccessor()
        {
            return preview.GetPreviewSelectionAccessor();
        }
    }
}
