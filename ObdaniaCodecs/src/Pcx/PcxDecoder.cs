/*
 * Expands one PCX run-length encoded scanline at a time from the stream into a caller-supplied
 * buffer, reading exactly as many bytes as are needed to fill it.
 */
using System.IO;
using Obdania.Core;

namespace Obdania.Codecs.Pcx
{
    sealed class PcxDecoder
    {
        readonly Stream stream;

        internal PcxDecoder(Stream stream)
        {
            this.stream = stream;
        }

        public void DecodeScanline(byte[] buffer)
        {
            int i = 0;

            while (i < buffer.Length)
            {
                byte b = stream.ReadByteStrict();

                // A byte with both top bits set is a count, held in its low six bits, followed by
                // the value to repeat; for example, 0xC3 0x05 yields three 5s. Any other byte is a
                // literal.
                if ((b & 0xc0) == 0xc0)
                {
                    int n = b & 0x3f;

                    // A run that would overflow the buffer is rejected, so runs never cross a
                    // scanline boundary.
                    if (i + n > buffer.Length)
                    {
                        throw new ImageFormatException("Invalid image data");
                    }

                    byte b2 = stream.ReadByteStrict();

                    for (int k = 0; k < n; k ++)
                    {
                        buffer[i++] = b2;
                    }
                }
                else
                {
                    buffer[i++] = b;
                }
            }
        }
    }
}
