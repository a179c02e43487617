/*
 * Holds an RGB colour layer with an optional alpha channel and composites it onto other colour
 * layers. Render picks a plain copy or one of two blends from whether the source or target has
 * alpha and from the opacity, and GetMaskAccessor supplies the coverage for the blends. Writes go
 * through GetWritableCompositeAccessor so that frozen channels are copied first. Clear and Crop
 * add an alpha channel when they need one, and Clone(Selection) builds a new layer from a masked
 * accessor through CompositeLayerBuilder.
 */
using Obdania.Core.Accessors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obdania.Core
{
    public sealed class CompositeLayer : Layer
    {
        public CompositeLayer()
            : this(Rectangle.Empty)
        {
        }

        public CompositeLayer(Rectangle bounds)
            : this(bounds, true)
        {
        }

        /// <summary>
        /// Passing false leaves the channel dictionary empty for a caller that fills it itself, as
        /// GetResizedCopy does through CreateNewInstance.
        /// </summary>
        private CompositeLayer(Rectangle bounds, bool createChannels)
            : base(bounds)
        {
            if (createChannels)
            {
                this.AddChannel(ChannelType.Red);
                this.AddChannel(ChannelType.Green);
                this.AddChannel(ChannelType.Blue);
            }
        }

        private CompositeLayer(CompositeLayer other)
            : base(other)
        {
        }

        internal CompositeLayer(Rectangle bounds, IDictionary<ChannelType, Channel> channels)
            : base(bounds, channels)
        {
        }

        private static CompositeLayer FromAccessor(CompositeAccessor accessor)
        {
            // The builder gets an alpha channel only when the source accessor carries one, so the
            // copy below has somewhere to write it.
            var builder = new CompositeLayerBuilder(accessor.Bounds, accessor.Alpha != null);
            CompositeAccessor.Copy(accessor, builder.GetCompositeAccessor());
            return builder.Build();
        }

        public override Layer Clone()
        {
            return new CompositeLayer(this);
        }

        public override void Render(CompositeLayer target, Rectangle rect)
        {
            // An invisible layer or a layer with opacity 0.0 contributes nothing, so it neither
            // writes to target nor raises ContentChanged.
            if (!this.Visible || this.Opacity == 0.0)
            {
                return;
            }

            // Only when neither layer has alpha and the opacity is exactly 1.0 is there nothing to
            // blend, so the pixels are copied straight over.
            if (!target.HasAlpha && !this.HasAlpha && this.Opacity == 1.0)
            {
                CompositeAccessor.Copy(this.GetCompositeAccessor(rect), target.GetWritableCompositeAccessor(rect));
            }
            else if (!target.HasAlpha)
            {
                Renderer.RenderAlphaToOpaque(this.GetCompositeAccessor(rect), this.GetMaskAccessor(rect), target.GetWritableCompositeAccessor(rect));
            }
            else
            {
                Renderer.RenderAlphaToAlpha(this.GetCompositeAccessor(rect), this.GetMaskAccessor(rect), target.GetWritableCompositeAccessor(rect));
            }

            target.RaiseContentChanged(rect);
        }

        /// <summary>
        /// Builds the per-pixel coverage used by the blends. With alpha and opacity 0.5, an alpha
        /// of 200 is combined with the constant 0.5. With alpha at full opacity the alpha channel
        /// is used alone. Without alpha every pixel gets the opacity itself.
        /// </summary>
        private Accessor GetMaskAccessor(Rectangle rect)
        {
            if (this.HasAlpha && this.Opacity < 1.0)
            {
                var alphaAccessor = this.GetAccessor(ChannelType.Alpha, rect);
                return new ConstantMaskingAccessor(alphaAccessor, this.Opacity);
            }
            else if (this.HasAlpha)
            {
                return this.GetAccessor(ChannelType.Alpha, rect);
            }
            else
            {
                return new ConstantAccessor(rect, this.Opacity);
            }
        }

        #region CompositeAccessor methods

        public CompositeAccessor GetCompositeAccessor()
        {
            return this.GetCompositeAccessor(this.Bounds);
        }

        public CompositeAccessor GetCompositeAccessor(Rectangle rect)
        {
            return new CompositeAccessor(this.GetAccessor(ChannelType.Red, rect), this.GetAccessor(ChannelType.Green, rect), this.GetAccessor(ChannelType.Blue, rect), this.HasAlpha ? this.GetAccessor(ChannelType.Alpha, rect) : null);
        }

        internal CompositeAccessor GetWritableCompositeAccessor(Rectangle rect)
        {
            // Unlike GetCompositeAccessor, this goes through GetWritableAccessor, so a frozen
            // channel is replaced by a copy before anything is written.
            return new CompositeAccessor(this.GetWritableAccessor(ChannelType.Red, rect), this.GetWritableAccessor(ChannelType.Green, rect), this.GetWritableAccessor(ChannelType.Blue, rect), this.HasAlpha ? this.GetWritableAccessor(ChannelType.Alpha, rect) : null);
        }

        #endregion

        public override void Crop(Rectangle rect)
        {
            // When the crop rectangle reaches outside the current bounds, an alpha channel is
            // added first with its existing pixels opaque. Layers that already have alpha skip
            // this step.
            if (!this.HasAlpha)
            {
                if (!this.Bounds.Contains(rect))
                {
                    this.AddAlphaChannel(InitialAlphaContent.Opaque);
                }
            }
            base.Crop(rect);
        }

        internal override Layer CreateNewInstance(Rectangle rect)
        {
            // The layer has no channels. Layer.GetResizedCopy fills them from the source layer.
            return new CompositeLayer(rect, false);
        }

        internal override ChannelSet DefaultChannelSet
        {
            get { return ChannelSet.RGB; }
        }

        public void Apply(CompositeFilter filter, Selection selection)
        {
            FilterService.Instance.ApplyCompositeFilter(filter, this, this, selection);
        }

        #region Alpha methods

        /// <summary>
        /// Does nothing when alpha already exists, so existing transparency is never overwritten.
        /// Only Opaque fills the new channel with 255; any other value skips the fill.
        /// </summary>
        public void AddAlphaChannel(InitialAlphaContent initialContent)
        {
            if (!this.HasAlpha)
            {
                this.AddChannel(ChannelType.Alpha);
                if (initialContent == InitialAlphaContent.Opaque)
                {
                    this.Fill(ChannelType.Alpha, this.Bounds, 255);
                }
            }
        }

        public bool HasAlpha
        {
            get { return this.ContainsChannel(ChannelType.Alpha); }
        }

        /// <summary>
        /// Clearing makes the area transparent by setting alpha to 0 and leaves the colour channels
        /// untouched. An opaque alpha channel is added first so that pixels outside rect stay
        /// visible.
        /// </summary>
        public override void Clear(Rectangle rect)
        {
            this.AddAlphaChannel(InitialAlphaContent.Opaque);
            this.Fill(ChannelType.Alpha, rect, 0);
        }

        public override void Clear(Selection selection)
        {
            this.AddAlphaChannel(InitialAlphaContent.Opaque);
            this.Fill(ChannelType.Alpha, selection, 0);
        }

        public CompositeLayer Clone(Selection selection)
        {
            Rectangle rect = selection.MaskRectangle(this.Bounds);
            // A layer without alpha counts as fully covered everywhere, so the selection alone
            // decides the copy's coverage.
            Accessor alpha = this.HasAlpha ? this.GetAccessor(ChannelType.Alpha, rect) : new ConstantAccessor(rect, 1.0);
            Accessor maskedAlpha = selection.MaskAccessor(alpha);
            // The copy covers only the selection's rectangle within the bounds, and its alpha is
            // the masked coverage.
            return FromAccessor(this.GetCompositeAccessor(rect).WithAlpha(maskedAlpha));
        }
        #endregion
    }
}
