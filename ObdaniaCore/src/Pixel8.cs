using System.Diagnostics.Contracts;

namespace Obdania.Core
{
	/// <summary>
	/// Provides methods to operator on 8-bit pixels.
	/// </summary>
	public static class Pixel8
	{
		/// <summary>
		/// Converts a byte into a double between 0.0 and 1.0.
		/// </summary>
		public static double ToDouble(byte p)
		{
			return p / 255.0;
		}

		/// <summary>
		/// Converts a double between 0.0 and 1.0 into an 8-bit pixel.
		/// </summary>
		/// <param name="d">A floating point number between 0.0 and 1.0</param>
		public static byte FromDouble(double d)
		{
			// Truncation rounds down, so 0.999 gives 254; out-of-range input is clamped to 0 or
			// 255.
			return Clamp((int) (d * 255.0));
		}

		/// <summary>
		/// Returns the inverted 8-bit value.
		/// </summary>
		public static byte Invert(byte p)
		{
			return (byte) (255 - p);
		}

		/// <summary>
		/// Averages the RGB values of the given pixel.
		/// </summary>
		public static byte Desaturate(byte r, byte g, byte b)
		{
			return (byte) ((r + g + b) / 3);
		}

		/// <summary>
		/// Blends the given pixels together with an alpha value.
		/// </summary>
		public static byte Blend(byte a, byte b, byte alpha)
		{
			// With byte inputs the sum is at most 255 * 255, so the result always fits in a byte.
			return (byte) ((a * alpha + b * (255 - alpha)) / 255);
		}

		/// <summary>
		/// An int alpha may lie outside 0 to 255, so the result is clamped instead of cast.
		/// </summary>
		public static byte Blend(byte a, byte b, int alpha)
		{
			return Clamp((a * alpha + b * (255 - alpha)) / 255);
		}

		public static byte Clamp(int p)
		{
			if (p < 0) return 0;
			if (p > 255) return 255;
			return (byte) p;
		}

		public static byte Multiply(byte a, byte b)
		{
			// Multiplying by 255 returns the other value unchanged, and the result rounds down, so
			// 128 * 128 gives 64.
			return (byte) ((a * b) / 255);
		}
	}
}
