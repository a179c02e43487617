using System;
using System.ComponentModel;
using Obdania.Core;

namespace Obdania.Editor.Preview
{
    /// <summary>
    /// Renders the session's visible layers at full size, with the preview command applied to the
    /// active layer and the overlay drawn over it, and hands out parts of it scaled to the view's
    /// zoom. Changes are made on one thread, the task queue; readers hold SyncRoot.
    /// </summary>
    public sealed class ImagePreview : IImagePreview, IHistogramProvider, IOverlayTarget, IPreviewCommandTarget
    {
        private readonly object syncRoot = new object();
        private readonly Session session;
        private readonly ImageView view;
        private CompositeLayer composite;
        private Accessor selection;
        private Histogram histogram;
        private Layer overlay;
        private LayerPreviewCommand previewCommand;
        private Layer previewLayer;

        public ImagePreview(Session session, ImageView view)
        {
            this.session = session;
            this.view = view;
            session.PropertyChanged += OnSessionPropertyChanged;
            session.Image.PropertyChanged += OnImagePropertyChanged;
            session.Image.ContentChanged += (sender, e) => Update(e.Rect);
            view.PropertyChanged += OnViewPropertyChanged;
            OnImagePropertyChanged(null, null);
            Update(session.Image.Bounds);
        }

        public event ContentChangedEventHandler PreviewChanged;
        public event ContentChangedEventHandler PreviewSelectionChanged;
        public event EventHandler HistogramChanged;

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        public Rectangle RenderedBounds
        {
            get { return new Rectangle(Point.Zero, view.ViewSize); }
        }

        public Histogram Histogram
        {
            get
            {
                lock (syncRoot)
                {
                    // Made on the first request after a change, as nothing may be listening.
                    if (histogram == null)
                        histogram = Histogram.Create(composite.GetCompositeAccessor());
                    return histogram;
                }
            }
        }

        /// <summary>
        /// The rectangle is in view coordinates; call it holding SyncRoot.
        /// </summary>
        public CompositeAccessor GetPreviewAccessor(Rectangle rect)
        {
            CompositeAccessor source = composite.GetCompositeAccessor();
            CompositeAccessor result = new CompositeLayerBuilder(rect, true).GetCompositeAccessor();
            Scale(source.Red, result.Red);
            Scale(source.Green, result.Green);
            Scale(source.Blue, result.Blue);
            Scale(source.Alpha, result.Alpha);
            return result;
        }

        public Accessor GetPreviewSelectionAccessor()
        {
            return selection;
        }

        public void SetOverlay(Layer overlay)
        {
            Rectangle oldBounds = BoundsOf(this.overlay);
            this.overlay = overlay;
            Update(oldBounds.Union(overlay.Bounds));
        }

        public void ClearOverlay()
        {
            Rectangle oldBounds = BoundsOf(overlay);
            overlay = null;
            Update(oldBounds);
        }

        public void SetPreviewCommand(LayerPreviewCommand command)
        {
            Rectangle oldBounds = BoundsOf(previewLayer);
            previewCommand = command;
            previewLayer = command.Apply(session.ActiveLayer, session.EffectiveSelection);
            Update(oldBounds.Union(previewLayer.Bounds));
        }

        public void ClearPreviewCommand()
        {
            Rectangle oldBounds = BoundsOf(previewLayer);
            previewCommand = null;
            previewLayer = null;
            Update(oldBounds);
        }

        private void OnSessionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Selection")
                UpdateSelection();
            // The preview follows the active layer and the selection.
            if (previewCommand != null)
                SetPreviewCommand(previewCommand);
        }

        /// <summary>
        /// A change of image bounds is always followed by a ContentChanged, which renders.
        /// </summary>
        private void OnImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (syncRoot)
            {
                composite = new CompositeLayer(session.Image.Bounds);
                composite.AddAlphaChannel(InitialAlphaContent.Transparent);
            }
            view.ImageSize = session.Image.Size;
        }

        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ViewSize")
                UpdateSelection();
            if (e.PropertyName == "ViewSize" || e.PropertyName == "Viewport")
                RaisePreviewChanged(RenderedBounds);
        }

        /// <summary>
        /// Renders the rectangle, in image coordinates, from the layers. The active layer is found
        /// by index, because while a layer is removed the session's index can be past the end.
        /// </summary>
        private void Update(Rectangle rect)
        {
            lock (syncRoot)
            {
                rect = rect.Intersection(composite.Bounds);
                composite.Clear(rect);
                var layers = session.Image.Layers;
                for (int i = 0; i < layers.Count; i++)
                {
                    bool active = i == session.ActiveLayerIndex;
                    Layer layer = active && previewLayer != null ? previewLayer : layers[i];
                    layer.Render(composite, rect.Intersection(layer.Bounds));
                    if (active && overlay != null)
                        overlay.Render(composite, rect.Intersection(overlay.Bounds));
                }
                histogram = null;
            }

            EventHandler handler = HistogramChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            RaisePreviewChanged(view.ImageToView(rect));
        }

        private void UpdateSelection()
        {
            Accessor mask = session.Selection.GetAccessor();
            Accessor scaled = new CompositeLayerBuilder(view.ImageToView(mask.Bounds).Intersection(RenderedBounds), false).GetCompositeAccessor().Red;
            Scale(mask, scaled);
            selection = scaled;

            ContentChangedEventHandler handler = PreviewSelectionChanged;
            if (handler != null)
                handler(this, new ContentChangedEventArgs(scaled.Bounds));
        }

        /// <summary>
        /// Only the part on screen is announced; the rest is announced when scrolled into view.
        /// </summary>
        private void RaisePreviewChanged(Rectangle rect)
        {
            rect = rect.Intersection(view.Viewport).Intersection(RenderedBounds);
            ContentChangedEventHandler handler = PreviewChanged;
            if (handler != null && !rect.IsEmpty)
                handler(this, new ContentChangedEventArgs(rect));
        }

        /// <summary>
        /// Fills dest, in view coordinates, with the source pixel under the centre of each of its
        /// pixels; past the source's edge the edge pixel repeats.
        /// </summary>
        private void Scale(Accessor source, Accessor dest)
        {
            Rectangle s = source.Bounds;
            Rectangle d = dest.Bounds;
            double zoom = view.Zoom;
            byte[] sourceRow = new byte[s.Width];
            byte[] destRow = new byte[d.Width];
            for (int y = 0; y < d.Height; y++)
            {
                source.Read(Clamp((int)((d.Y + y + 0.5) / zoom) - s.Y, s.Height), sourceRow);
                for (int x = 0; x < d.Width; x++)
                    destRow[x] = sourceRow[Clamp((int)((d.X + x + 0.5) / zoom) - s.X, s.Width)];
                dest.Write(y, destRow);
            }
        }

        private static int Clamp(int value, int length)
        {
            return Math.Max(0, Math.Min(length - 1, value));
        }

        private static Rectangle BoundsOf(Layer layer)
        {
            return layer == null ? Rectangle.Empty : layer.Bounds;
        }
    }
}
