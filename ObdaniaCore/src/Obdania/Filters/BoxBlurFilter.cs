using System;
using System.Diagnostics.Contracts;

namespace Obdania.Filters
{
	/// <summary>
	/// Performs a box blur approximation of a gaussian blur.
	/// http://www.gimp.org/docs/userfest-2001/SmallBlur.html
	/// W. M. Wells III, Efficient synthesis of Gaussian filters by cascaded uniform filters, IEEE Trans. Pattern Analysis and Machine Intelligence PAMI-8, 1986, pp. 234-239.
	/// </summary>
	public sealed class BoxBlurFilter : Core.Filter
	{
		private readonly int radius;

		public BoxBlurFilter(BlurParams parameters)
			: this(parameters.Radius)
		{
		}

		public BoxBlurFilter(int radius)
		{
			this.radius = radius;
		}

		public override void Apply(Core.Accessor src, Core.Accessor dest)
		{
			Core.Rectangle transposedRect = new Core.Rectangle(src.Bounds.X, src.Bounds.Y, src.Bounds.Height, src.Bounds.Width);
			Core.Channel tmp = new Core.Channel(transposedRect);
			// Each pass blurs rows and writes them transposed, so two passes blur both axes.
			Blur(src, tmp.GetTransposingAccessor());

			Core.Channel result = new Core.Channel(src.Bounds);
			Blur(tmp.GetAccessor(), result.GetTransposingAccessor());

			Core.Accessor.Copy(result.GetAccessor(), dest);
		}

		private void Blur(Core.Accessor src, Core.Accessor dest)
		{
			byte[] srcBuffer = new byte[src.Width];
			byte[] destBuffer = new byte[src.Width];

			for (int y = 0; y < src.Height; y++)
			{
				src.Read(y, srcBuffer);
				Blur(srcBuffer, destBuffer);
				dest.Write(y, destBuffer);
			}
		}

		private void Blur(byte[] srcBuffer, byte[] destBuffer)
		{
			// The radius is capped so that the window fits in the row; for example, a row of 4
			// gives r = 1.
			int r = Math.Min(radius, ((srcBuffer.Length - 1) / 2));
			int w = 2 * r + 1;
			int n = srcBuffer.Length;
			int x = 0;
			int sum = 0;

			// Initialize window.
			for (; x < r; x++)
			{
				sum += srcBuffer[x];
			}

			// Slide window and compute average.
			for (; x < w; x++)
			{
				sum += srcBuffer[x];
				// At the left edge the average covers only the pixels seen so far, so the divisor
				// is x + 1.
				destBuffer[x - r] = (byte)(sum / (x + 1));
			}

			// We have a complete window. Remove leftmost pixel and add rightmost pixel.
			for (; x < n; x++)
			{
				sum = sum + srcBuffer[x] - srcBuffer[x - w];
				destBuffer[x - r] = (byte)(sum / w);
			}

			// We still need to compute the remaining averages past the end of the row.
			for (; x < n + r; x++)
			{
				sum -= srcBuffer[x - w];
				// At the right edge the divisor shrinks with the shortened window, falling to r +
				// 1 in the last position.
				destBuffer[x - r] = (byte)(sum / (w - x + n - 1));
			}
		}
	}
}
