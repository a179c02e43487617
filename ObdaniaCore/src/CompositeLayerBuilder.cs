/*
 * Creates writable red, green and blue channels for a rectangle, plus an alpha channel when asked.
 * Callers fill them through a composite accessor and then turn them into a CompositeLayer. Build
 * must come after all writes, because it freezes the channels in place and hands those same
 * channel objects to the layer.
 */
namespace Obdania.Core
{
    public sealed class CompositeLayerBuilder
    {
        private readonly Rectangle bounds;
        private readonly Channel red;
        private readonly Channel green;
        private readonly Channel blue;
        private readonly Channel alpha;

        public CompositeLayerBuilder(Rectangle bounds, bool hasAlpha)
        {
            this.bounds = bounds;
            red = new Channel(bounds);
            green = new Channel(bounds);
            blue = new Channel(bounds);

            if (hasAlpha)
            {
                alpha = new Channel(bounds);
            }
        }

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        public CompositeAccessor GetCompositeAccessor()
        {
            // Alpha is null when the builder was made without it, and CompositeAccessor.Fill and
            // Copy skip a null alpha.
            return new CompositeAccessor(red.GetAccessor(), green.GetAccessor(), blue.GetAccessor(),
                                         alpha == null ? null : alpha.GetAccessor());
        }

        public CompositeLayer Build()
        {
            // Accessors obtained earlier see the freeze too and refuse writes from then on.
            red.Freeze();
            green.Freeze();
            blue.Freeze();

            if (alpha != null)
            {
                alpha.Freeze();
            }

            var channels = new System.Collections.Generic.Dictionary<ChannelType, Channel>();
            channels[ChannelType.Red] = red;
            channels[ChannelType.Green] = green;
            channels[ChannelType.Blue] = blue;

            if (alpha != null)
            {
                channels[ChannelType.Alpha] = alpha;
            }

            return new CompositeLayer(bounds, channels);
        }
    }
}
