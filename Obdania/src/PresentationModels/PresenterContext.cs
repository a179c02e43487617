/*
 * Builds the objects that one session's presenters share. Create makes a single view, preview and
 * task token, then wraps the view and preview in async adapters tied to the shared TaskQueue
 * instance, so presenters never get the concrete view or preview. Private setters mean a context
 * is filled only by Create.
 */
using Obdania.Editor;
using Obdania.Editor.Preview;
using Obdania.Threading;
using Obdania.Async;

namespace Obdania.PresentationModels
{
    public sealed class PresenterContext
    {
        public Session Session { get; private set; }
        public TaskToken TaskToken { get; private set; }
        public ImageEditor Editor { get; private set; }
        public IImageView View { get; private set; }
        public IImagePreview ImagePreview { get; private set; }
        public IHistogramProvider HistogramProvider { get; private set; }
        public IOverlayTarget OverlayTarget { get; private set; }
        public IPreviewCommandTarget PreviewCommandTarget { get; private set; }

        public static PresenterContext Create(Session session)
        {
            TaskQueue taskQueue = TaskQueue.Instance;
            ImageView view = new ImageView();
            TaskToken taskToken = new TaskToken();
            ImagePreview imagePreview = new ImagePreview(session, view);

            // The histogram provider is the only wrapper built without the task queue.
            return new PresenterContext
            {
                Session = session,
                TaskToken = taskToken,
                Editor = new ImageEditor(session, taskQueue, taskToken, 20),
                View = new AsyncImageView(view, taskQueue),
                ImagePreview = new AsyncImagePreview(imagePreview, taskQueue),
                HistogramProvider = new AsyncHistogramProvider(imagePreview),
                OverlayTarget = new AsyncOverlayTarget(imagePreview, taskQueue),
                PreviewCommandTarget = new AsyncPreviewCommandTarget(imagePreview, taskQueue),
            };
        }
    }
}
