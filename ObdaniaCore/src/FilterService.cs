/*
 * Runs per-channel or composite filters from a source layer into a destination layer with the same
 * bounds, limited to the selection's mask rectangle. Filter output is written through the accessor
 * that selection.BlendAccessor returns. The destination then raises one content-changed event for
 * that rectangle.
 */
using System;
using Obdania.Core.Accessors;

namespace Obdania.Core
{
    /** Applies a filter to a layer, honoring the selection and the selected channels */
    public sealed class FilterService
    {
        public static readonly FilterService Instance = new FilterService();

        private FilterService()
        {
        }

        public void ApplyFilter(Filter filter, Layer src, Layer dest, Selection selection, ChannelSet channelSet)
        {
            Rectangle r = MaskBounds(src, dest, selection);
            // Red, green and blue are each processed, selected or not. Alpha is not touched here.
            Apply((channelSet.HasFlag(ChannelSet.Red)), ChannelType.Red, filter, src, dest, selection, r);
            Apply((channelSet.HasFlag(ChannelSet.Green)), ChannelType.Green, filter, src, dest, selection, r);
            Apply((channelSet.HasFlag(ChannelSet.Blue)), ChannelType.Blue, filter, src, dest, selection, r);
            dest.RaiseContentChanged(r);
        }

        private void Apply(bool selected, ChannelType channelType, Filter filter, Layer src, Layer dest, Selection selection, Rectangle rect)
        {
            Accessor destAcc = dest.GetWritableAccessor(channelType, rect);
            // When a layer is filtered onto itself, the source is a read-only view of the
            // destination accessor, so reads and writes share pixels.
            Accessor srcAcc = src == dest ? destAcc.AsReadOnly() : src.GetAccessor(channelType, rect);
            if (selected)
            {
                filter.Apply(srcAcc, selection.BlendAccessor(srcAcc, destAcc));
            }
            else if (srcAcc != destAcc)
            {
                // An unselected channel is copied unchanged into the destination. When src ==
                // dest, the read-only wrapper is a different object, so this copy of the region
                // onto itself also runs.
                Accessor.Copy(srcAcc, destAcc);
            }
        }

        public void ApplyCompositeFilter(CompositeFilter filter, CompositeLayer src, CompositeLayer dest, Selection selection)
        {
            Rectangle r = MaskBounds(src, dest, selection);
            CompositeAccessor srcAcc = src.GetCompositeAccessor(r);
            CompositeAccessor destAcc = dest.GetWritableCompositeAccessor(r);
            filter.Apply(srcAcc, selection.BlendAccessor(srcAcc, destAcc));
            dest.RaiseContentChanged(r);
        }

        private Rectangle MaskBounds(Layer src, Layer dest, Selection selection)
        {
            if (src.Bounds != dest.Bounds)
            {
                throw new System.ArgumentException("Source and destination layers must have the same bounds");
            }

            // The filtered area is the selection's mask rectangle, worked out from the layer
            // bounds.
            return selection.MaskRectangle(src.Bounds);
        }
    }
}
