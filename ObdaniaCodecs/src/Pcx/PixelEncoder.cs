/*
 * Fills a PCX scanline buffer from one row of channel data, laid out the way RgbPixelDecoder
 * expects. PcxImageCodec.Write calls Encode for each row before run-length encoding it.
 */
using Obdania.Core;

namespace Obdania.Codecs.Pcx
{
    abstract class PixelEncoder
    {
        public abstract void Encode(int index, byte[] buffer);
    }

    sealed class RgbPixelEncoder : PixelEncoder
    {
        private readonly CompositeAccessor acc;
        private readonly byte[] temp;

        internal RgbPixelEncoder(CompositeAccessor acc)
        {
            this.acc = acc;
            this.temp = new byte[acc.Width];
        }

        public override void Encode(int index, byte[] buffer)
        {
            // Red, green and blue go to consecutive thirds of the buffer. Only Width bytes of each
            // are written, so padding bytes keep the zero they had when the reused buffer was
            // allocated.
            acc.Red.Read(index, temp);
            System.Array.Copy(temp, 0, buffer, 0, acc.Width);
            acc.Green.Read(index, temp);
            System.Array.Copy(temp, 0, buffer, buffer.Length / 3, acc.Width);
            acc.Blue.Read(index, temp);
            System.Array.Copy(temp, 0, buffer, buffer.Length * 2 / 3, acc.Width);
        }
    }
}
