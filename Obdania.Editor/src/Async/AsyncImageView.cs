/*
 * Wraps an image view so that zoom and viewport writes run as tasks on the task queue, while reads
 * and coordinate conversions go straight to the wrapped view. The wrapped view's PropertyChanged
 * is forwarded through Marshal with this wrapper's handlers.
 */
using System;
using System.ComponentModel;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Threading;

namespace Obdania.Async
{
    /// <summary>
    /// Sets zoom and viewport on the task queue, so the preview renders there, and raises the
    /// view's PropertyChanged on the thread that created this wrapper.
    /// </summary>
    public sealed class AsyncImageView : SynchronizationBase, IImageView
    {
        private readonly IImageView view;
        private readonly TaskQueue taskQueue;

        public AsyncImageView(IImageView view, TaskQueue taskQueue)
        {
            this.view = view;
            this.taskQueue = taskQueue;
            view.PropertyChanged += OnViewPropertyChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handlers are read once, when the wrapped view raises, and that snapshot is what gets
            // marshalled.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                Marshal(new EventHandler<PropertyChangedEventArgs>(handler.Invoke), e);
        }

        public Size ImageSize
        {
            get { return view.ImageSize; }
        }

        public Size ViewSize
        {
            get { return view.ViewSize; }
        }

        public double Zoom
        {
            get { return view.Zoom; }
            // The write is only queued, so reading Zoom straight after setting it can still return
            // the old value until the task has run.
            set { taskQueue.Add(() => view.Zoom = value); }
        }

        public Rectangle Viewport
        {
            get { return view.Viewport; }
            set { taskQueue.Add(() => view.Viewport = value); }
        }

        public Rectangle ViewToImage(Rectangle rect)
        {
            return view.ViewToImage(rect);
        }

        public Rectangle ImageToView(Rectangle rect)
        {
            return view.ImageToView(rect);
        }
    }
}
