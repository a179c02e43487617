/*
 * Assembles an Image from FGX chunks as they arrive. AddLayer opens a layer, and each
 * NextChannelAccessor call hands out the next channel of that layer to fill. The previous layer is
 * finished and appended when the next AddLayer or Build is called. Layers in an unsupported
 * channel format are tracked only so their channels can be skipped, and any unsupported feature
 * sets a flag in Fidelity. Build must be called last, or the final layer is never added.
 */
using Obdania.Core;

namespace Obdania.Codecs.Fgx
{
    sealed class ImageBuilder
    {
        private readonly Image image;
        /// <summary>
        /// Starts at the enum's default value and only gains flags through MarkUnsupportedFeatures.
        /// </summary>
        private ImageFidelity fidelity;

        private LayerHeader layerHeader;
        private CompositeLayerBuilder layerBuilder;
        private CompositeAccessor accessor;

        /// <summary>
        /// Counts the channels handed out for the current layer; it is reset to 0 on each AddLayer
        /// with a supported format.
        /// </summary>
        private int channelIndex;

        internal ImageBuilder(ImageHeader imageHeader)
        {
            this.image = imageHeader.CreateImage();
        }

        public ImageFidelity Fidelity
        {
            get { return fidelity; }
        }

        public void MarkUnsupportedFeatures()
        {
            this.fidelity |= ImageFidelity.UnsupportedFeatures;
        }

        public void AddLayer(LayerHeader layerHeader)
        {
            // Finishes the previous layer before layerHeader is overwritten, because BuildLayer
            // needs the old header to copy its properties onto the layer.
            BuildLayer();

            this.layerHeader = layerHeader;

            if (layerHeader.IsSupportedFormat)
            {
                this.layerBuilder = layerHeader.CreateLayerBuilder();
                this.accessor = layerBuilder.GetCompositeAccessor();
                this.channelIndex = 0;
            }

            if (layerHeader.HasUnsupportedFeatures)
            {
                MarkUnsupportedFeatures();
            }
        }

        public Accessor NextChannelAccessor()
        {
            if (accessor == null)
            {
                // A layer in an unsupported format has no accessor: null skips its channels.
                if (layerHeader != null)
                {
                    return null;
                }

                // Reached when channel data comes before any layer header.
                throw new ImageFormatException("Misplaced channel data");
            }

            // Post-increment, so the first call gets channel 0; asking for a channel beyond the
            // layer's count makes GetAccessor throw.
            return layerHeader.GetAccessor(accessor, channelIndex++);
        }

        public void AddMetadata(string type, byte[] data)
        {
            image.Metadata[type] = data;
        }

        public Image Build()
        {
            BuildLayer();
            return image;
        }

        void BuildLayer()
        {
            if (layerBuilder != null)
            {
                Layer layer = layerBuilder.Build();
                layerHeader.UpdateProperties(layer);
                image.Layers.Add(layer);

                // reset builder state
                layerHeader = null;
                layerBuilder = null;
                accessor = null;
            }
        }
    }
}
