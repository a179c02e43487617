/*
 * Turns an image preview into GDI images for display: a bitmap of the rendered preview, updated
 * when the preview content changes, and an animated selection marquee. Preview events update the
 * bitmap or marquee and raise a presentation change; while a selection exists, a 75 ms timer
 * shifts the marquee and raises a change on every tick. Timer ticks come on thread-pool threads,
 * so handlers here may run off the UI thread.
 */
using Obdania.Core;
using Obdania.Drawing;
using Obdania.Editor.Preview;
using Obdania.Gdi;
using Obdania.Logging;
using System;
using System.Drawing;
using System.Timers;

using Image = System.Drawing.Image;
using Timer = System.Timers.Timer;

namespace Obdania.PresentationModels
{
    public sealed class PreviewPresentationModel : PresentationModelBase
    {
        private static readonly Logger Log = Logger.GetCurrentClassLogger();

        private readonly IImagePreview preview;
        private readonly Timer marqueeTimer;

        private Bitmap bitmap;
        private Marquee marquee;

        public PreviewPresentationModel(IImagePreview preview)
        {
            this.preview = preview;

            preview.PreviewChanged += OnPreviewImageChanged;
            preview.PreviewSelectionChanged += OnPreviewSelectionChanged;

            // Interval in milliseconds; the timer stays off until a selection appears.
            marqueeTimer = new Timer(75);
            marqueeTimer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// The preview is only unhooked, not disposed.
        /// </summary>
        public override void Dispose()
        {
            marqueeTimer.Enabled = false;
            marqueeTimer.Elapsed -= OnTimerElapsed;
            marqueeTimer.Dispose();

            preview.PreviewSelectionChanged -= OnPreviewSelectionChanged;
            preview.PreviewChanged -= OnPreviewImageChanged;
        }

        public Image PreviewImage
        {
            // This is the field's current bitmap, which UpdatePreviewImage may replace on any
            // change.
            get { return bitmap; }
        }

        public Image PreviewSelection
        {
            get
            {
                if (marquee != null)
                {
                    return marquee.Image;
                }

                return null;
            }
        }

        private void OnPreviewImageChanged(object sender, ContentChangedEventArgs e)
        {
            // An empty change rectangle means nothing to redraw, so no bitmap work or notification
            // follows.
            if (e.Rect.IsEmpty)
            {
                return;
            }

            try
            {
                lock (preview.SyncRoot)
                {
                    UpdatePreviewImage(e.Rect);
                }
            }
            catch (Exception ex)
            {
                // Logged, not shown: the preview keeps its last bitmap until the next change.
                Log.Error("Unable to update the preview image", ex);
            }
        }

        private void UpdatePreviewImage(Core.Rectangle rect)
        {
            // The first change builds a bitmap of the full rendered bounds; later changes pass the
            // existing bitmap with an accessor for the changed rectangle, and the field takes
            // whatever bitmap comes back.
            if (bitmap == null)
            {
                bitmap = BitmapAdapter.FromCompositeAccessor(preview.GetPreviewAccessor(rect), preview.RenderedBounds);
            }
            else
            {
                // The lock is on the bitmap held when the update starts; after the assignment the
                // field may hold another object.
                lock (bitmap)
                {
                    bitmap = BitmapAdapter.FromCompositeAccessor(preview.GetPreviewAccessor(rect), bitmap, preview.RenderedBounds);
                }
            }

            RaisePresentationChanged();
        }

        private void OnPreviewSelectionChanged(object sender, ContentChangedEventArgs e)
        {
            // The old marquee and its animation are dropped first, so an empty selection leaves
            // neither.
            if (marquee != null)
            {
                marquee = null;
                marqueeTimer.Enabled = false;
            }

            Accessor accessor = preview.GetPreviewSelectionAccessor();
            Core.Rectangle bounds = accessor.Bounds;
            if (!bounds.IsEmpty)
            {
                marquee = MarqueeGenerator.GenerateMarquee(accessor, SizeAdapter.Convert(preview.RenderedBounds.Size));
                marqueeTimer.Enabled = true;
            }

            RaisePresentationChanged();
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            // A tick can still arrive just after the marquee was cleared; the field is read once,
            // so clearing it on another thread cannot null it between the check and the shift.
            Marquee current = marquee;
            if (current != null)
            {
                current.Shift();
                RaisePresentationChanged();
            }
        }
    }
}
