/*
 * Run-length encodes one scanline at a time into the stream, producing the byte form that
 * PcxDecoder.DecodeScanline expands.
 */
using System.IO;

namespace Obdania.Codecs.Pcx
{
    sealed class PcxEncoder
    {
        readonly Stream stream;

        internal PcxEncoder(Stream stream)
        {
            this.stream = stream;
        }

        public void EncodeScanline(byte[] buffer)
        {
            int i = 0;

            while (i < buffer.Length)
            {
                byte b = buffer[i++];
                int n;

                // Extends the run while bytes repeat, up to 63, the most a six-bit count can hold.
                for (n = 1; i < buffer.Length && buffer[i] == b && n < 0x3f; n++, i++)
                {
                }

                // A literal with both top bits set would be read as a count, so it is written with
                // a count of 1. For example, a single 0xC1 becomes 0xC1 0xC1, and three 5s become
                // 0xC3 0x05.
                if (n > 1 || (b & 0xc0) == 0xc0)
                {
                    stream.WriteByte((byte)(n | 0xc0));
                }

                stream.WriteByte(b);
            }
        }
    }
}
