/*
 * Little-endian helpers over byte arrays, used by the FGX and PCX headers. They cover 16- and
 * 32-bit integer reads and writes, ASCII and UTF-16 strings at an offset, and a single-byte stream
 * read that throws at end of stream.
 */
using System.IO;
using System.Text;

namespace Obdania
{
    static class BinaryExtensions
    {
        public static ushort GetWord(this byte[] x, int index)
        {
            // For example, bytes 0x60 0x00 give 96.
            return (ushort)(x[index] | x[index + 1] << 8);
        }

        public static void SetWord(this byte[] x, int index, ushort value)
        {
            x[index] = (byte)value;
            x[index + 1] = (byte)(value >> 8);
        }

        public static int GetLong(this byte[] x, int index)
        {
            // Byte 3 shifted left by 24 lands in the sign bit, so values whose last byte has its
            // top bit set decode as negative ints.
            return x[index] | x[index + 1] << 8 | x[index + 2] << 16 | x[index + 3] << 24;
        }

        public static void SetLong(this byte[] x, int index, int value)
        {
            x[index] = (byte)value;
            x[index + 1] = (byte)(value >> 8);
            x[index + 2] = (byte)(value >> 16);
            x[index + 3] = (byte)(value >> 24);
        }

        public static string GetASCIIString(this byte[] x, int index, int length)
        {
            return Encoding.ASCII.GetString(x, index, length);
        }

        public static void SetASCIIString(this byte[] x, int index, string value)
        {
            // Writes one byte per character starting at index; the array must have room for the
            // whole string.
            Encoding.ASCII.GetBytes(value, 0, value.Length, x, index);
        }

        public static string GetUTF16String(this byte[] x, int index, int length)
        {
            return Encoding.Unicode.GetString(x, index, length);
        }

        public static void SetUTF16String(this byte[] x, int index, string value)
        {
            // Encoding.Unicode is little-endian UTF-16, two bytes per character for BMP text.
            Encoding.Unicode.GetBytes(value, 0, value.Length, x, index);
        }

        public static byte ReadByteStrict(this Stream stream)
        {
            int c = stream.ReadByte();

            // ReadByte returns -1 at end of stream; throwing here keeps callers from storing that
            // as byte 255.
            if (c == -1)
            {
                throw new EndOfStreamException();
            }

            return (byte)c;
        }
    }
}
