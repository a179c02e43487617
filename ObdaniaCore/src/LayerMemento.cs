/*
 * Holds a layer's bounds, per-ChannelType channels, name, opacity and visibility in
 * assembly-internal fields.
 */
namespace Obdania.Core {

    public sealed class LayerMemento {
        internal Rectangle bounds;
        internal System.Collections.Generic.IDictionary<ChannelType, Channel> channels;
        internal string name;
        internal double opacity;
        internal bool visible;

        internal LayerMemento() { }
    }
}
