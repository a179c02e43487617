/*
 * Little-endian reading and writing of 16- and 32-bit integers and of ASCII and UTF-16 strings at
 * a byte offset within an array, plus a single-byte stream read that fails at end of stream. The
 * serializer uses the integer helpers to pack and unpack property records.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace Obdania
{
	static class BinaryExtensions
	{
		/// <summary>
		/// The low byte comes first, so bytes 0x34, 0x12 at index give 0x1234. An index past Length
		/// - 2 throws IndexOutOfRangeException.
		/// </summary>
		public static UInt16 GetWord(this byte[] x, int index)
		{
			return (UInt16)(x[index] | x[index+1] << 8);
		}

		public static void SetWord(this byte[] x, int index, UInt16 value)
		{
			x[index] = (byte)value;
			x[index+1] = (byte)(value >> 8);
		}

		/// <summary>
		/// The result is signed: a top byte of 0x80 or more shifts into the sign bit, so FF FF FF
		/// FF reads as -1.
		/// </summary>
		public static int GetLong(this byte[] x, int index)
		{
			return x[index] | x[index+1] << 8 | x[index+2] << 16 | x[index+3] << 24; 
		}

		public static void SetLong(this byte[] x, int index, int value)
		{
			x[index] = (byte)value;
			x[index+1] = (byte)(value >> 8);
			x[index+2] = (byte)(value >> 16);
			x[index+3] = (byte)(value >> 24);
		}

		public static string GetASCIIString(this byte[] x, int index, int length)
		{
			return Encoding.ASCII.GetString(x, index, length);
		}

		public static void SetASCIIString(this byte[] x, int index, string value)
		{
			Encoding.ASCII.GetBytes(value, 0, value.Length, x, index);
		}

		/// <summary>
		/// Decodes a string from UTF-16 encoded bytes (little endian)
		/// </summary>
		public static string GetUTF16String(this byte[] x, int index, int length)
		{
			return Encoding.Unicode.GetString(x, index, length);
		}

		/// <summary>
		/// Encodes a string as UTF-16 bytes (little endian)
		/// </summary>
		public static void SetUTF16String(this byte[] x, int index, string value)
		{
			Encoding.Unicode.GetBytes(value, 0, value.Length, x, index);
		}

		/// <summary>
		/// Stream.ReadByte signals end of stream with -1 rather than throwing, so this converts
		/// that case into an EndOfStreamException.
		/// </summary>
		public static byte ReadByteStrict (this Stream stream)
		{
			int i = stream.ReadByte();
			if (i == -1)
			{
				throw new EndOfStreamException();
			}
			return (byte)i;
		}
	}
}
