/*
 * Stores a layer's pixel channels by type, together with its bounds, name, opacity and visibility,
 * and reports changes through PropertyChanged and ContentChanged. Channels work on a copy-on-write
 * basis: CreateMemento freezes every channel and shares the channel objects with the memento, and
 * GetWritableAccessor replaces a frozen channel with a clone before handing out write access.
 * Restore brings back frozen copies of the channels. Crop and Resize build a new channel
 * dictionary from the old one, and GetResizedCopy does the same into a new layer from
 * CreateNewInstance. Subclasses supply rendering, clearing, the default channel set and empty
 * instances.
 */
using Obdania.Core.Accessors;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Obdania.Core
{
    public abstract class Layer : ICloneable, INotifyPropertyChanged, INotifyContentChanged
    {
        private Rectangle bounds;
        /// <summary>
        /// The keys are the channel kinds the layer has. Each channel is created with the layer's
        /// bounds.
        /// </summary>
        private IDictionary<ChannelType, Channel> channels;
        private string name;
        private double opacity;
        private bool visible;

        public abstract Layer Clone();

        public abstract void Render(CompositeLayer target, Rectangle rect);

        internal abstract Layer CreateNewInstance(Rectangle rect);

        internal abstract ChannelSet DefaultChannelSet { get; }

        public abstract void Clear(Rectangle rect);

        public abstract void Clear(Selection selection);

        internal Layer(Rectangle bounds)
        {
            this.bounds = bounds;
            this.channels = new Dictionary<ChannelType, Channel>();
            this.name = "";
            this.opacity = 1.0;
            this.visible = true;
        }

        internal Layer(Layer other)
        {
            this.bounds = other.bounds;
            this.channels = CloneChannels(other.channels);
            this.CopyPropertiesFrom(other);
        }

        /// <summary>
        /// A frozen channel is shared as it is, since it is never written; any other channel is
        /// cloned so the caller's dictionary and this layer do not share writable channels.
        /// </summary>
        internal Layer(Rectangle bounds, IDictionary<ChannelType, Channel> channels)
            : this(bounds)
        {
            foreach (var channel in channels)
            {
                this.channels[channel.Key] = channel.Value.IsFrozen ? channel.Value : channel.Value.Clone();
            }
        }

        public LayerMemento CreateMemento()
        {
            // Freezing lets the memento keep the very same channel objects. Any later write
            // through GetWritableAccessor clones a frozen channel first, so the memento's content
            // stays as it was.
            foreach (Channel channel in this.channels.Values)
            {
                channel.Freeze();
            }

            return new LayerMemento()
            {
                bounds = this.bounds,
                channels = new Dictionary<ChannelType, Channel>(this.channels),
                name = this.name,
                opacity = this.opacity,
                visible = this.visible
            };
        }

        public void Restore(LayerMemento memento)
        {
            IDictionary<ChannelType, Channel> restoredChannels = new Dictionary<ChannelType, Channel>();

            foreach (var source in memento.channels)
            {
                // Each channel is taken as a frozen clone and moved to the saved position, so
                // later writes copy it and leave the memento reusable.
                var channel = source.Value.CloneFrozen();
                channel.MoveTo(memento.bounds.X, memento.bounds.Y);
                restoredChannels[source.Key] = channel;
            }

            // Fields are assigned directly, so Bounds and content are always reported, even when
            // the bounds did not change. The setters below raise events only for values that
            // really differ.
            // The old bounds are reported too, so an area the layer leaves is redrawn.
            Rectangle oldBounds = this.bounds;
            this.bounds = memento.bounds;
            this.channels = restoredChannels;
            this.RaisePropertyChanged("Bounds");
            this.RaiseContentChanged(oldBounds.Union(this.bounds));

            // The Name setter throws on null, and the Opacity setter throws outside 0.0 to 1.0.
            this.Name = memento.name;
            this.Opacity = memento.opacity;
            this.Visible = memento.visible;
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

        /// <summary>
        /// Compares with the type's default equality, so assigning an equal value raises no event.
        /// </summary>
        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                this.RaisePropertyChanged(propertyName);
            }
        }

        public event ContentChangedEventHandler ContentChanged;

        internal void RaiseContentChanged(Rectangle rect)
        {
            var handler = this.ContentChanged;
            if (handler != null)
            {
                handler(this, new ContentChangedEventArgs(rect));
            }
        }

        public Rectangle Bounds
        {
            get { return this.bounds; }
            private set { this.SetValue(ref this.bounds, value, "Bounds"); }
        }

        private IDictionary<ChannelType, Channel> Channels
        {
            get { return this.channels; }
            set
            {
                // The check compares dictionary references, not their contents.
                if (this.channels != value)
                {
                    this.channels = value;
                    this.RaiseContentChanged(this.Bounds);
                }
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.SetValue(ref this.name, value, "Name");
            }
        }

        public double Opacity
        {
            get { return this.opacity; }
            set
            {
                // The range is inclusive, so 0.0 and 1.0 are accepted and 1.5 throws.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                this.SetValue(ref this.opacity, value, "Opacity");
            }
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.SetValue(ref this.visible, value, "Visible"); }
        }

        #region IClonable interface members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        #region Render methods

        public void Render(CompositeLayer target)
        {
            this.Render(target, this.bounds);
        }

        #endregion

        #region Channel methods

        internal bool ContainsChannel(ChannelType type)
        {
            return this.channels.ContainsKey(type);
        }

        /// <summary>
        /// Returns the existing channel when there already is one, so a repeated call never
        /// replaces its content.
        /// </summary>
        internal Channel AddChannel(ChannelType type)
        {
            if (!this.ContainsChannel(type))
            {
                this.channels[type] = new Channel(this.Bounds);
            }
            return this.channels[type];
        }

        internal void RemoveChannel(ChannelType type)
        {
            this.channels.Remove(type);
        }

        public Accessor GetAccessor(ChannelType type)
        {
            return this.GetAccessor(type, this.Bounds);
        }

        public Accessor GetAccessor(ChannelType type, Rectangle rect)
        {
            if (!this.ContainsChannel(type))
            {
                throw new ArgumentException("Layer does not contain a channel of type " + type);
            }

            Accessor accessor = this.channels[type].GetAccessor(rect);
            // Callers always get a read-only accessor. Writes have to go through
            // GetWritableAccessor, which copies frozen channels first.
            return !accessor.IsReadOnly ? accessor.AsReadOnly() : accessor;
        }

        internal Accessor GetWritableAccessor(ChannelType type, Rectangle rect)
        {
            if (!this.ContainsChannel(type))
            {
                throw new ArgumentException("Layer does not contain a channel of type " + type);
            }

            // A frozen channel may be shared with a memento, so it is replaced with a clone before
            // write access is given.
            if (this.channels[type].IsFrozen)
            {
                this.channels[type] = this.channels[type].Clone();
            }

            return this.channels[type].GetAccessor(rect);
        }

        #endregion

        #region Crop

        public virtual void Crop(Rectangle rect)
        {
            // Cropping to the current bounds changes nothing and raises no events.
            if (this.bounds == rect)
            {
                return;
            }

            var sourceChannels = this.channels;
            // The dictionary is replaced before CropChannels runs, because CropChannels writes
            // into targetLayer's channels, here this layer's own, while it reads from the old
            // dictionary.
            this.channels = new Dictionary<ChannelType, Channel>();
            this.CropChannels(this, sourceChannels, rect);
            this.Bounds = rect;
            this.RaiseContentChanged(this.Bounds);
        }

        private void CropChannels(Layer targetLayer, IDictionary<ChannelType, Channel> sourceChannels, Rectangle rect)
        {
            foreach (var source in sourceChannels)
            {
                targetLayer.channels[source.Key] = source.Value.GetCroppedCopy(rect);
            }
        }
        #endregion

        #region Resize

        public void Resize(Rectangle rect, ResamplingAlgorithm algorithm)
        {
            if (this.bounds == rect)
            {
                return;
            }

            var sourceChannels = this.channels;
            this.channels = new Dictionary<ChannelType, Channel>();
            this.ResizeChannels(this, sourceChannels, rect, algorithm);
            this.Bounds = rect;
            this.RaiseContentChanged(this.Bounds);
        }

        public Layer GetResizedCopy(Rectangle rect, ResamplingAlgorithm algorithm)
        {
            if (rect == this.Bounds)
            {
                return this.Clone();
            }

            // The new instance starts with no channels; ResizeChannels puts in a resized copy of
            // every channel. The copy has no subscribers, so no events are raised.
            var layer = this.CreateNewInstance(rect);
            layer.CopyPropertiesFrom(this);
            this.ResizeChannels(layer, this.channels, rect, algorithm);
            return layer;
        }

        private void ResizeChannels(Layer targetLayer, IDictionary<ChannelType, Channel> sourceChannels, Rectangle rect, ResamplingAlgorithm algorithm)
        {
            foreach (var source in sourceChannels)
            {
                targetLayer.channels[source.Key] = source.Value.GetResizedCopy(rect, algorithm);
            }
        }
        #endregion

        public void MoveTo(Point pt)
        {
            this.MoveTo(pt.X, pt.Y);
        }

        /// <summary>
        /// Channels are moved in place. The Bounds change reports the new bounds; ContentChanged
        /// reports the old ones, which are no longer covered and must be redrawn.
        /// </summary>
        public void MoveTo(int x, int y)
        {
            Rectangle oldBounds = this.bounds;
            foreach (Channel channel in this.channels.Values)
            {
                channel.MoveTo(x, y);
            }
            // The change of Bounds reports the new position through PropertyChanged.
            this.Bounds = this.bounds.MoveTo(x, y);
            this.RaiseContentChanged(oldBounds);
        }

        public void Apply(Filter filter, Selection selection)
        {
            // This layer is both the source and the target of the filter, and the filter works on
            // the subclass's DefaultChannelSet.
            FilterService.Instance.ApplyFilter(filter, this, this, selection, this.DefaultChannelSet);
        }

        /// <summary>
        /// Only name, opacity and visibility are copied, straight into the fields, so no events are
        /// raised. Bounds and channels are handled by the caller.
        /// </summary>
        private void CopyPropertiesFrom(Layer other)
        {
            this.name = other.Name;
            this.opacity = other.Opacity;
            this.visible = other.Visible;
        }

        private static IDictionary<ChannelType, Channel> CloneChannels(IDictionary<ChannelType, Channel> channels)
        {
            IDictionary<ChannelType, Channel> newChannels = new Dictionary<ChannelType, Channel>();
            foreach (var pair in channels)
            {
                // Every channel is cloned, so the copy gets its own Channel instances, frozen or
                // not.
                newChannels[pair.Key] = pair.Value.Clone();
            }
            return newChannels;
        }

        public void Fill(ChannelType channelType, Rectangle rect, byte value)
        {
            this.GetWritableAccessor(channelType, rect).Fill(value);
            this.RaiseContentChanged(rect);
        }

        public void Fill(ChannelType channelType, Selection selection, byte value)
        {
            // Only the part of the bounds that the selection covers is written and reported.
            Rectangle selectionRect = selection.MaskRectangle(this.Bounds);
            Accessor destination = this.GetWritableAccessor(channelType, selectionRect);
            // The fill goes through selection.BlendAccessor over the destination accessor, not
            // straight into the destination accessor.
            selection.BlendAccessor(destination, destination).Fill(value);
            this.RaiseContentChanged(selectionRect);
        }
    }
}
