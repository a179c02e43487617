/*
 * Reads and writes the 128-byte PCX header and derives from it the image bounds, the decoded
 * scanline length and the pixel decoder to use. FromStream validates the identifier and encoding
 * byte. For 8-bit single-plane images it also loads the 256-color palette from the end of the
 * file, then returns the stream to the first byte after the header. FromLayer and Write always
 * describe an 8-bit, three-plane RGB image.
 */
using System;
using System.IO;
using Obdania.Core;

namespace Obdania.Codecs.Pcx
{
    sealed class PcxHeader
    {
        /*
         * PCX file header information:
         * 
         * bytes
         * 0: Manufacturer (0x0a)
         * 1: Version      (0x05)
         * 2: Encoding     (0x01 = RLE)
         * 3: bits/pixel   (1, 4, 8 or 24)
         * 4-5: xmin
         * 6-7: ymin
         * 8-9: xmax
         * 10-11: ymax
         * 12-13: default horizontal resolution (DPI)
         * 14-15: default vertical resolution (DPI)
         * 16-64: colormap (16 triplets of 8-bit RGB values)
         * 65: number of color planes
         * 66-67: number of bytes per scan line per color plane
         * 68-69: palette information (1 = color/BW, 2 = grayscale)
         * 70-71: horizontal resolution of scanner
         * 72-73: vertical resolution of scanner
         * 74-127: unused
         */

        const int HeaderLength = 128;
        const byte PcxIdentifier = 0x0a;
        const byte PcxVersion = 0x05;
        const byte RleEncoding = 0x01;
        const ushort DefaultResolution = 96;
        const byte PaletteMagic = 0x0c;
        /// <summary>
        /// 256 entries, each a red, green and blue byte.
        /// </summary>
        const int PaletteSize = 256 * 3;

        private int numBitPlanes;
        private int bitsPerPixel;

        private byte[] palette;

        private PcxHeader()
        {
        }

        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Bytes per decoded scanline, counting all planes.
        /// </summary>
        public int ScanlineLength { get; private set; }

        public void Write(Stream stream)
        {
            byte[] header = new byte[HeaderLength];

            header[0] = PcxIdentifier;
            header[1] = PcxVersion;
            header[2] = RleEncoding;
            header[3] = (byte)bitsPerPixel;
            header.SetWord(4, (ushort)Bounds.Left);
            header.SetWord(6, (ushort)Bounds.Top);
            // PCX stores the last pixel's coordinates inclusively, so one is subtracted from the
            // exclusive right and bottom edges.
            header.SetWord(8, (ushort)(Bounds.Right - 1));
            header.SetWord(10, (ushort)(Bounds.Bottom - 1));
            header.SetWord(12, DefaultResolution);
            header.SetWord(14, DefaultResolution);
            header[65] = (byte)numBitPlanes;
            // The per-plane length is stored; for example, ScanlineLength 18 with 3 planes stores
            // 6.
            header.SetWord(66, (ushort)(ScanlineLength / numBitPlanes));

            // The colormap and bytes 68-127 stay zero.
            stream.Write(header, 0, HeaderLength);
        }

        public static PcxHeader FromStream(Stream stream)
        {
            byte[] header = new byte[HeaderLength];

            if (stream.Read(header, 0, HeaderLength) < HeaderLength)
            {
                throw new ImageFormatException("Not a valid PCX image");
            }

            byte id = header[0];

            if (id != PcxIdentifier)
            {
                throw new ImageFormatException("Not a valid PCX image");
            }

            byte encoding = header[2];

            if (encoding != RleEncoding)
            {
                throw new ImageFormatException("Invalid PCX encoding");
            }

            PcxHeader pcxHeader = new PcxHeader();
            int xMin = header.GetWord(4);
            int yMin = header.GetWord(6);
            int xMax = header.GetWord(8);
            int yMax = header.GetWord(10);
            int scanlineLength = header.GetWord(66);
            byte bpp = header[3];
            byte numBP = header[65];

            // The maxima are inclusive, so for example xMin 0 and xMax 639 give width 640.
            pcxHeader.Bounds = new Rectangle(xMin, yMin, xMax - xMin + 1, yMax - yMin + 1);
            // The stored length is per plane, while a row's planes are decoded as one run-length
            // stream; for example, 3 planes of 6 bytes need 18.
            pcxHeader.ScanlineLength = numBP * scanlineLength;
            pcxHeader.numBitPlanes = numBP;
            pcxHeader.bitsPerPixel = bpp;

            if (numBP == 1 && bpp == 8) // (P2T)
            {
                // The palette occupies the last 769 bytes: one marker byte, then 768 color bytes.
                // This requires a seekable stream.
                stream.Seek(-769, SeekOrigin.End);

                if (stream.ReadByteStrict() != PaletteMagic)
                {
                    throw new ImageFormatException("Missing color palette");
                }

                pcxHeader.palette = new byte[PaletteSize];
                stream.Read(pcxHeader.palette, 0, PaletteSize);

                // Returns to the pixel data right after the header, so scanline decoding starts in
                // the right place.
                stream.Seek(HeaderLength, SeekOrigin.Begin);
            }

            return pcxHeader;
        }

        public static PcxHeader FromLayer(Layer layer)
        {
            PcxHeader pcxHeader = new PcxHeader();
            pcxHeader.Bounds = layer.Bounds;
            int width = layer.Bounds.Width;

            // The per-plane length is rounded up to an even number; for example, width 5 gives 6
            // bytes per plane and a scanline of 18.
            if (width % 2 == 1)
            {
                width++;
            }

            pcxHeader.ScanlineLength = 3 * width;
            pcxHeader.bitsPerPixel = 8;
            pcxHeader.numBitPlanes = 3;
            return pcxHeader;
        }

        /// <summary>
        /// Chooses how decoded scanlines map to channels. An 8-bit single plane uses the palette,
        /// 8-bit three planes are RGB, and a 1-bit single plane is black and white; any other
        /// combination is rejected.
        /// </summary>
        public PixelDecoder CreatePixelDecoder(CompositeAccessor acc)
        {
            if (bitsPerPixel == 8 && numBitPlanes == 1)
            {
                return new PalettePixelDecoder(acc, palette);
            }
            else if (bitsPerPixel == 8 && numBitPlanes == 3)
            {
                return new RgbPixelDecoder(acc);
            }
            else if (bitsPerPixel == 1 && numBitPlanes == 1)
            {
                return new MonoPixelDecoder(acc);
            }

            throw new ImageFormatException(string.Format("Unsupported PCX format: {1} bpp, {0}-plane", numBitPlanes, bitsPerPixel));
        }
    }
}
