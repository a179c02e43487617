/*
 * Marks an ellipse sized to a rectangle, row by row, in the accessor's own coordinates. When a
 * row's edge falls partway through a pixel, the end pixels of that row get 128 added, clamped to
 * 255.
 */
using System;
using System.Diagnostics.Contracts;

namespace Obdania.Core.SelectionShapes
{
	sealed class EllipseSelectionShape : SelectionShape
	{
		private readonly double dx, dy, a2, b2; // precomputed values

		internal EllipseSelectionShape(Rectangle rect)
		{
			dx = -rect.Width / 2.0;
			dy = -rect.Height / 2.0;
			a2 = dx * dx;
			b2 = dy * dy;
		}

		internal override void Fill(Accessor acc, byte selectedValue)
		{
			byte[] buf = new byte[acc.Width];

			for (int i = 0; i < acc.Height; i++)
			{
				acc.Read(i, buf);
				Fill(i, buf, selectedValue);
				acc.Write(i, buf);
			}
		}

		private void Fill(int i, byte[] buffer, byte selectedValue)
		{
			double y = i + dy;
			// Half-width of the ellipse at this row's offset from the centre; for a 4 × 4
			// rectangle, row 1 has y = -1 and x = √3 ≈ 1.73, which fills columns 0 to 3.
			double x = Math.Sqrt(a2 * (1 - y * y / b2));

			bool fractional = x != Math.Ceiling(x);

			int left = (int)Math.Floor(-x - dx);
			int right = (int)Math.Ceiling(x - dx);

			for (int j = left; j < right; j++)
			{
				buffer[j] = selectedValue;
			}

			if (fractional)
			{
				// blur edges
				buffer[left] = Pixel8.Clamp(buffer[left] + 128);
				buffer[right - 1] = Pixel8.Clamp(buffer[right - 1] + 128);
			}
		}
	}
}
