/*
 * Converts between the 14-byte FGX image header and an Image. For reading, FromBytes decodes
 * width, height and layer count from a chunk, and CreateImage makes an empty image of that size.
 * For writing, FromImage and ToBytes go the other way. Resolution, dimension unit and compression
 * are always written as fixed defaults, and on reading only the compression byte is checked.
 */
using System;
using Obdania.Core;

namespace Obdania.Codecs.Fgx
{
    sealed class ImageHeader
    {
        /*
         * FGX image header format:
         * 
         * bytes 0 - 3: image width
         * bytes 4 - 7: image height
         * bytes 8 - 9: resolution (in 1/16 inch unit)
         * bytes 10 - 11: number of layers
         * byte 12: dimension unit (0 = inches, 1 = centimeters)
         * byte 13: compression type (0 = no compression)
         * bytes 14+: compression header (only if compression type != 0)
         */

        const int ImageHeaderLength = 14;
        const ushort DefaultResolution = 96;
        const byte DefaultDimensionUnit = 0;
        const byte DefaultCompressionType = 0;

        private Size size;
        private int layerCount;

        private ImageHeader()
        {
        }

        public Image CreateImage()
        {
            return new Image(size);
        }

        public byte[] ToBytes()
        {
            byte[] buffer = new byte[ImageHeaderLength];
            buffer.SetLong(0, size.Width);
            buffer.SetLong(4, size.Height);
            buffer.SetWord(8, DefaultResolution);
            // The layer count is truncated to 16 bits; for example, 70000 layers would be stored
            // as 4464.
            buffer.SetWord(10, (ushort)layerCount);
            buffer[12] = DefaultDimensionUnit;
            buffer[13] = DefaultCompressionType;
            return buffer;
        }

        public static ImageHeader FromBytes(byte[] buffer)
        {
            // Exactly 14 bytes are accepted, so a chunk carrying a compression header after byte
            // 13 is rejected here.
            if (buffer.Length != ImageHeaderLength)
            {
                throw new ImageFormatException("Invalid image header");
            }

            ImageHeader header = new ImageHeader();
            // Width and height are signed 32-bit reads; the resolution and dimension unit bytes
            // are not read.
            header.size = new Size(buffer.GetLong(0), buffer.GetLong(4));
            header.layerCount = buffer.GetWord(10);

            byte compressionType = buffer[13];

            if (compressionType != DefaultCompressionType)
            {
                throw new ArgumentException("Unsupported compression type");
            }

            return header;
        }

        public static ImageHeader FromImage(Image image)
        {
            ImageHeader imageHeader = new ImageHeader();
            imageHeader.size = image.Size;
            imageHeader.layerCount = image.Layers.Count;
            return imageHeader;
        }
    }
}
