/*
 * Holds an image as an ordered collection of layers, with bounds that always start at the origin,
 * plus metadata. Layers added to or removed from the collection are subscribed or unsubscribed in
 * OnLayersCollectionChanged, and their property and content changes are forwarded as one
 * ContentChanged event clipped to the image bounds. Restore, Crop and Resize set ignoreLayerEvents
 * while they change every layer, then set Bounds and raise a single ContentChanged for the whole
 * image. Render draws the layers in collection order onto a target CompositeLayer.
 */
using Obdania.Core.Accessors;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Obdania.Core
{
    public sealed class Image : ICloneable, IDisposable, INotifyPropertyChanged, INotifyContentChanged
    {
        private Rectangle bounds;
        /// <summary>
        /// The collection order is the order used by Render. Adding or removing items also updates
        /// the layer event subscriptions.
        /// </summary>
        private readonly ObservableCollection<Layer> layers;
        private readonly MetadataCollection metadata;
        /// <summary>
        /// While this is true, events from layers are dropped so that bulk operations raise only
        /// one event when they finish.
        /// </summary>
        private bool ignoreLayerEvents;

        public Image(int width, int height)
            : this(new Size(width, height))
        {
        }

        public Image(Size size)
        {
            this.bounds = ToBounds(size);
            this.layers = new ObservableCollection<Layer>();
            this.metadata = new MetadataCollection();
            this.layers.CollectionChanged += this.OnLayersCollectionChanged;
        }

        /// <summary>
        /// The image is sized from the layer's right and bottom edges, so the area from the origin
        /// to the layer's far corner fits. A layer at (10,10) of size 20×20 gives a 30×30 image.
        /// </summary>
        public Image(Layer layer)
            : this(layer.Bounds.Right, layer.Bounds.Bottom)
        {
            this.layers.Add(layer);
        }

        private Image(Image other)
        {
            this.bounds = other.bounds;
            this.layers = new ObservableCollection<Layer>();
            // Attached before the layers are added, so the cloned layers are subscribed too.
            this.layers.CollectionChanged += this.OnLayersCollectionChanged;
            foreach (Layer layer in other.layers)
            {
                this.layers.Add(layer.Clone());
            }
            // Metadata is copied with its own Clone.
            this.metadata = other.metadata.Clone();
        }

        public void Dispose()
        {
            // Only the handlers are detached; the layers and the collection subscription are kept.
            foreach (Layer layer in this.layers)
            {
                layer.PropertyChanged -= this.OnLayerPropertyChanged;
                layer.ContentChanged -= this.OnLayerContentChanged;
            }
        }

        public ImageMemento CreateMemento()
        {
            return new ImageMemento()
            {
                bounds = this.bounds,
                layerMementos = this.layers.ToDictionary(layer => layer, layer => layer.CreateMemento())
            };
        }

        public void Restore(ImageMemento memento)
        {
            // The memento must hold as many layers as the image has. Layers that are missing from
            // the memento are skipped by the loop below.
            if (memento.layerMementos.Count != this.layers.Count)
            {
                throw new InvalidOperationException();
            }

            this.ignoreLayerEvents = true;
            try
            {
                foreach (Layer layer in this.layers)
                {
                    if (memento.layerMementos.ContainsKey(layer))
                    {
                        layer.Restore(memento.layerMementos[layer]);
                    }
                }
            }
            finally
            {
                this.ignoreLayerEvents = false;
            }
            // Bounds is set before the event is raised because RaiseContentChanged clips the
            // rectangle to the current bounds.
            this.Bounds = memento.bounds;
            this.RaiseContentChanged(this.Bounds);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event ContentChangedEventHandler ContentChanged;

        public void RaiseContentChanged()
        {
            this.RaiseContentChanged(this.Bounds);
        }

        private void RaiseContentChanged(Rectangle rect)
        {
            var handler = this.ContentChanged;
            if (handler != null)
            {
                // Rectangles from layers that reach outside the image are clipped, so handlers
                // only ever see area inside the image.
                handler(this, new ContentChangedEventArgs(rect.Intersection(this.Bounds)));
            }
        }

        #region Collection Changed handlers

        private void OnLayersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Layer removedLayer in e.OldItems)
                {
                    removedLayer.PropertyChanged -= this.OnLayerPropertyChanged;
                    removedLayer.ContentChanged -= this.OnLayerContentChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (Layer addedLayer in e.NewItems)
                {
                    addedLayer.PropertyChanged += this.OnLayerPropertyChanged;
                    addedLayer.ContentChanged += this.OnLayerContentChanged;
                }
            }

            // Any add, remove or reorder counts as a change to the whole image.
            this.RaiseContentChanged();
        }

        private void OnLayerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ignoreLayerEvents)
            {
                return;
            }

            var layer = (Layer)sender;
            // A property change such as opacity or visibility affects every pixel of the layer, so
            // its full bounds are reported.
            this.RaiseContentChanged(layer.Bounds);
        }

        private void OnLayerContentChanged(object sender, ContentChangedEventArgs e)
        {
            if (this.ignoreLayerEvents)
            {
                return;
            }

            this.RaiseContentChanged(e.Rect);
        }
        #endregion

        public Rectangle Bounds
        {
            get { return this.bounds; }
            private set
            {
                if (this.bounds != value)
                {
                    this.bounds = value;
                    this.RaisePropertyChanged("Bounds");
                }
            }
        }

        public Size Size
        {
            get { return this.bounds.Size; }
        }

        public int Width
        {
            get { return this.bounds.Width; }
        }

        public int Height
        {
            get { return this.bounds.Height; }
        }

        public ObservableCollection<Layer> Layers
        {
            get { return this.layers; }
        }

        public MetadataCollection Metadata
        {
            get { return this.metadata; }
        }

        public Image Clone()
        {
            return new Image(this);
        }

        #region IClonable interface members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        public void Render(CompositeLayer target)
        {
            this.Render(target, this.bounds);
        }

        public void Render(CompositeLayer target, Rectangle rect)
        {
            foreach (Layer layer in this.layers)
            {
                // Each layer draws only where rect overlaps its own bounds, in collection order
                // onto what earlier layers left in target.
                layer.Render(target, rect.Intersection(layer.Bounds));
            }
        }

        public void Crop(Rectangle rect)
        {
            this.ignoreLayerEvents = true;
            try
            {
                foreach (Layer layer in this.layers)
                {
                    // Each layer is cut to its part of rect and then shifted so that rect's corner
                    // becomes the origin. With rect (10,10,50,50), a layer at (0,0,30,30) is cut
                    // to (10,10,20,20) and moved to (0,0).
                    var croppedBounds = rect.Intersection(layer.Bounds);
                    layer.Crop(croppedBounds);
                    layer.MoveTo(croppedBounds.X - rect.X, croppedBounds.Y - rect.Y);
                }
            }
            finally
            {
                this.ignoreLayerEvents = false;
            }
            // The image keeps only the size of rect, because its bounds always start at the
            // origin.
            this.Bounds = ToBounds(rect.Size);
            this.RaiseContentChanged(this.Bounds);
        }

        public void Resize(int width, int height, ResamplingAlgorithm algorithm)
        {
            this.Resize(new Size(width, height), algorithm);
        }

        public void Resize(Size size, ResamplingAlgorithm algorithm)
        {
            this.ignoreLayerEvents = true;
            try
            {
                foreach (var layer in this.layers)
                {
                    layer.Resize(ResizeRectangle(layer.Bounds, size), algorithm);
                }
            }
            finally
            {
                this.ignoreLayerEvents = false;
            }

            this.Bounds = ToBounds(size);
            this.RaiseContentChanged(this.Bounds);
        }

        public Image GetResizedCopy(int width, int height, ResamplingAlgorithm algorithm)
        {
            return this.GetResizedCopy(new Size(width, height), algorithm);
        }

        public Image GetResizedCopy(Size size, ResamplingAlgorithm algorithm)
        {
            // When the size is unchanged the copy is a plain clone and no resampling is done.
            if (size == this.Size)
            {
                return this.Clone();
            }

            var result = new Image(size);
            foreach (Layer layer in this.layers)
            {
                var resizedLayer = layer.GetResizedCopy(ResizeRectangle(layer.Bounds, size), algorithm);
                // Adding a layer to the new image's collection subscribes the new image to that
                // layer's events.
                result.layers.Add(resizedLayer);
            }
            return result;
        }

        /// <summary>
        /// Scales a layer rectangle from the current image size to newSize. The position is rounded
        /// up and the size is rounded to nearest, with at least 1 pixel. Going from width 100 to 50
        /// with X=15 and Width=31 gives X=(750+99)/100=8 and Width=(1550+50)/100=16.
        /// </summary>
        private Rectangle ResizeRectangle(Rectangle oldRect, Size newSize)
        {
            return new Rectangle((oldRect.X * newSize.Width + this.Width - 1) / this.Width, (oldRect.Y * newSize.Height + this.Height - 1) / this.Height, Math.Max(1, (oldRect.Width * newSize.Width + this.Width / 2) / this.Width), Math.Max(1, (oldRect.Height * newSize.Height + this.Height / 2) / this.Height));
        }

        private static Rectangle ToBounds(Size size)
        {
            return new Rectangle(Point.Zero, size);
        }
    }
}
