/*
 * Turns one decoded PCX scanline into a row of red, green and blue channel data.
 * PcxImageCodec.Read calls Decode once per row, passing the row index and the buffer filled by
 * PcxDecoder. Each decoder keeps row-sized scratch arrays, so nothing is allocated per row.
 */
using Obdania.Core;
using System;

namespace Obdania.Codecs.Pcx
{
    abstract class PixelDecoder
    {
        public abstract void Decode(int index, byte[] buffer);
    }

    sealed class RgbPixelDecoder : PixelDecoder
    {
        private readonly CompositeAccessor acc;
        private readonly byte[] temp;

        internal RgbPixelDecoder(CompositeAccessor acc)
        {
            this.acc = acc;
            this.temp = new byte[acc.Width];
        }

        /// <summary>
        /// The planes sit one after another in the buffer, each taking a third of it. For example,
        /// width 5 and a buffer of 18 read red from 0, green from 6 and blue from 12, copying only
        /// Width bytes so padding is ignored.
        /// </summary>
        public override void Decode(int index, byte[] buffer)
        {
            System.Array.Copy(buffer, 0, temp, 0, acc.Width);
            acc.Red.Write(index, temp);

            System.Array.Copy(buffer, buffer.Length / 3, temp, 0, acc.Width);
            acc.Green.Write(index, temp);

            System.Array.Copy(buffer, buffer.Length * 2 / 3, temp, 0, acc.Width);
            acc.Blue.Write(index, temp);
        }
    }

    sealed class PalettePixelDecoder : PixelDecoder
    {
        private readonly CompositeAccessor acc;
        private readonly byte[] palette;
        private readonly byte[] r, g, b;

        internal PalettePixelDecoder(CompositeAccessor acc, byte[] palette)
        {
            this.acc = acc;
            this.palette = palette;
            this.r = new byte[acc.Width];
            this.g = new byte[acc.Width];
            this.b = new byte[acc.Width];
        }

        public override void Decode(int index, byte[] buffer)
        {
            for (int x = 0; x < acc.Width; x++)
            {
                // Each byte is a palette index, and its color is three consecutive palette bytes;
                // for example, index 2 reads palette bytes 6, 7 and 8.
                int paletteIndex = buffer[x];
                r[x] = palette[3 * paletteIndex];
                g[x] = palette[3 * paletteIndex + 1];
                b[x] = palette[3 * paletteIndex + 2];
            }

            acc.Red.Write(index, r);
            acc.Green.Write(index, g);
            acc.Blue.Write(index, b);
        }
    }

    sealed class MonoPixelDecoder : PixelDecoder
    {
        private readonly CompositeAccessor acc;
        private readonly byte[] l;

        internal MonoPixelDecoder(CompositeAccessor acc)
        {
            this.acc = acc;
            this.l = new byte[acc.Width];
        }

        public override void Decode(int index, byte[] buffer)
        {
            for (int x = 0; x < acc.Width; x++)
            {
                // Eight pixels per byte, most significant bit first; for example, x 10 reads byte
                // 1 shifted right by 5.
                int b = buffer[x / 8];
                int c = (b >> (7 - (x % 8))) & 0x01;
                // Set bits become white and clear bits black, and the same values are written to
                // all three channels.
                l[x] = c == 1 ? (byte)0xff : (byte)0x00;
            }

            acc.Red.Write(index, l);
            acc.Green.Write(index, l);
            acc.Blue.Write(index, l);
        }
    }
}
