/*
 * Converts between the FGX layer header chunk and layer properties. On reading, FromBytes decodes
 * bounds, type, channel count, opacity, visibility and name. ImageBuilder then checks
 * IsSupportedFormat and HasUnsupportedFeatures, creates the layer through CreateLayerBuilder and
 * maps each channel chunk to an accessor with GetAccessor. UpdateProperties then copies opacity,
 * visibility and name onto the built layer. On writing, FromLayer and ToBytes always describe a
 * composite layer of four channels.
 */
using System;
using Obdania.Core;

namespace Obdania.Codecs.Fgx
{
    sealed class LayerHeader
    {
        /*
         * FGX Layer header format (supports layers up to 32767x32767, 255 channels and 255 unicode characters as name):
         * 
         * bytes 0 - 3: layer left
         * bytes 4 - 7: layer top
         * bytes 8 - 11: layer right
         * bytes 12 - 15: layer bottom
         * byte 16 (type)  : 0 = composite (raster)
         * byte 17 (channel count): total number of channels in the layer (including the alpha channel - if present)
         * byte 18 (opacity) : opacity in 0-255 range
         * byte 19 (blending mode) : not used, set to 0
         * byte 20 (visible) : 1 if visible, 0 otherwise
         * byte 21 (reserved) : not used, set to 0
         * byte 22 (reserved) : not used, set to 0
         * byte 23 (layer name length): n = number of unicode characters in layer name + 1 (maximum 254)
         * bytes (24+2n): Utf-16 encoded layer name (2 bytes per character)
         */

        const int LayerHeaderLength = 24;
        const int CompositeLayerType = 0;
        const int DefaultChannelCount = 4; // assume ARGB
        const int DefaultBlendingMode = 0;

        private Rectangle bounds;
        private double opacity;
        private bool visible;
        private string name;

        private int type;
        /// <summary>
        /// The channel count comes from the file; only 3 (RGB) or 4 (alpha plus RGB) can be built.
        /// </summary>
        private int channelCount;

        private LayerHeader()
        {
        }

        public bool IsSupportedFormat
        {
            get { return channelCount == 3 || channelCount == 4; }
        }

        public bool HasUnsupportedFeatures
        {
            // A non-composite type only flags the image. It does not stop a 3- or 4-channel layer
            // from being built, because IsSupportedFormat looks at the channel count alone.
            get { return type != CompositeLayerType || !IsSupportedFormat; }
        }

        private bool HasAlpha
        {
            get { return channelCount == 4; }
        }

        public CompositeLayerBuilder CreateLayerBuilder()
        {
            return new CompositeLayerBuilder(bounds, HasAlpha);
        }

        public void UpdateProperties(Layer layer)
        {
            layer.Opacity = opacity;
            layer.Visible = visible;
            layer.Name = name;
        }

        /// <summary>
        /// In the file, channels are ordered alpha first when present, then red, green, blue. For
        /// example, with 4 channels index 2 becomes 1 after the decrement and returns Green, while
        /// with 3 channels index 2 returns Blue.
        /// </summary>
        public Accessor GetAccessor(CompositeAccessor acc, int channelIndex)
        {
            if (HasAlpha)
            {
                if (channelIndex == 0)
                {
                    return acc.Alpha;
                }
                else
                {
                    channelIndex--;
                }
            }

            switch (channelIndex)
            {
                case 0: return acc.Red;
                case 1: return acc.Green;
                case 2: return acc.Blue;
                default: throw new ArgumentOutOfRangeException("channelIndex", "Invalid channel index");
            }
        }

        public byte[] ToBytes()
        {
            // The stored length counts one extra character for a terminator and is capped at 255,
            // so names longer than 254 characters are cut to 254.
            byte layerNameLength = (byte)Math.Min(name.Length + 1, 255);
            // Two bytes are allotted per counted character; the final two stay zero and act as the
            // terminator.
            byte[] buffer = new byte[LayerHeaderLength + layerNameLength * 2];

            // Bounds are stored as edges rather than as width and height.
            buffer.SetLong(0, bounds.Left);
            buffer.SetLong(4, bounds.Top);
            buffer.SetLong(8, bounds.Right);
            buffer.SetLong(12, bounds.Bottom);
            buffer[16] = CompositeLayerType;
            buffer[17] = DefaultChannelCount;
            buffer[18] = Pixel8.FromDouble(opacity);
            buffer[19] = DefaultBlendingMode; // not used
            buffer[20] = visible ? (byte)1 : (byte)0;
            buffer[21] = 0; // not used
            buffer[22] = 0; // not used
            buffer[23] = layerNameLength;

            buffer.SetUTF16String(LayerHeaderLength, name.Substring(0, layerNameLength - 1));

            return buffer;
        }

        public static LayerHeader FromBytes(byte[] buffer)
        {
            // At least one byte beyond the fixed 24 is required; the exact length is checked once
            // the name length byte is known.
            if (buffer.Length <= LayerHeaderLength)
            {
                throw new ImageFormatException("Invalid layer header");
            }

            byte layerNameLength = buffer[23];

            // For example, a name length of 4 means 3 characters plus terminator, so the chunk
            // must be 24 + 8 = 32 bytes and the name is read from bytes 24-29.
            if (layerNameLength == 0 || buffer.Length != LayerHeaderLength + layerNameLength * 2)
            {
                throw new ImageFormatException("Invalid layer header");
            }

            LayerHeader header = new LayerHeader();
            int left = buffer.GetLong(0);
            int top = buffer.GetLong(4);
            int right = buffer.GetLong(8);
            int bottom = buffer.GetLong(12);
            // Width and height are derived from the edges; for example, left 10 and right 110 give
            // width 100.
            header.bounds = new Rectangle(left, top, right - left, bottom - top);
            header.type = buffer[16];
            header.channelCount = buffer[17];
            header.opacity = Pixel8.ToDouble(buffer[18]);
            // Any non-zero byte counts as visible.
            header.visible = buffer[20] > 0;
            header.name = buffer.GetUTF16String(LayerHeaderLength, (layerNameLength - 1) * 2);

            return header;
        }

        public static LayerHeader FromLayer(Layer layer)
        {
            LayerHeader header = new LayerHeader();
            header.bounds = layer.Bounds;
            header.opacity = layer.Opacity;
            header.visible = layer.Visible;
            header.name = layer.Name;
            header.type = CompositeLayerType;
            header.channelCount = DefaultChannelCount;
            return header;
        }
    }
}
