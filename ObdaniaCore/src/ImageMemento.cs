/*
 * Stores an image's bounds and a LayerMemento for each Layer key.
 */
namespace Obdania.Core {

    public sealed class ImageMemento {
        internal Rectangle bounds;
        internal System.Collections.Generic.IDictionary<Layer, LayerMemento> layerMementos;

        internal ImageMemento() { }
    }
}
