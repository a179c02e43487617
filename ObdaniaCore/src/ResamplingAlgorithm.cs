/*
 * Scales one channel from a source accessor into a destination accessor of any size, row by row.
 * Nearest neighbour copies the source pixel found by flooring the proportional position, and
 * bilinear mixes the four surrounding pixels by fractional distance. Both return without writing
 * when the source is empty.
 */
using System;

namespace Obdania.Core
{
	public abstract class ResamplingAlgorithm
	{
		public static readonly ResamplingAlgorithm NearestNeighbour = new NearestNeighbourResamplingAlgorithm();

		public static readonly ResamplingAlgorithm Bilinear = new BilinearResamplingAlgorithm();

		/// <summary>
		/// Being internal, it keeps derivation inside this assembly.
		/// </summary>
		internal ResamplingAlgorithm()
		{

		}

		internal abstract void Resample(Accessor src, Accessor dest);
	}

	class NearestNeighbourResamplingAlgorithm : ResamplingAlgorithm
	{
		internal override void Resample(Accessor src, Accessor dest)
		{
			if (src.Bounds.IsEmpty)
			{
				return;
			}

			byte[] srcRow = new byte[src.Width];
			byte[] destRow = new byte[dest.Width];

			for (int destY = 0; destY < dest.Height; destY++)
			{
				// Maps a destination row to a source row by proportion, then floors it; for
				// example, 3 source rows into 6 gives destY 5 → floor(2.5) = 2.
				int srcY = (int)Math.Floor((double)destY * src.Height / dest.Height);

				src.Read(srcY, srcRow);

				for (int destX = 0; destX < dest.Width; destX++)
				{
					int srcX = (int) Math.Floor((double) destX * src.Width / dest.Width);
					destRow[destX] = srcRow[srcX];
				}

				dest.Write(destY, destRow);
			}
		}
	}

	class BilinearResamplingAlgorithm : ResamplingAlgorithm
	{
		internal override void Resample(Accessor src, Accessor dest)
		{
			if (src.Bounds.IsEmpty)
			{
				return;
			}

			byte[] buf0 = new byte[src.Width];
			byte[] buf1 = new byte[src.Width];
			byte[] destBuffer = new byte[dest.Width];

			// Source pixels per destination pixel; source width 4 into 8 gives 0.5, so x = 3 lands
			// at rx = 1.5, between columns 1 and 2, with u = 0.5.
			double dx = (double)src.Width / dest.Width;
			double dy = (double)src.Height / dest.Height;

			for (int y = 0; y < dest.Height; y++)
			{
				// real source coordinates
				double ry = y * dy;

				// neighbouring source coordinates
				int ry0 = (int)Math.Floor(ry);
				int ry1 = (int)Math.Ceiling(ry);
				// The last destination rows can map past the final source row; for example, ry =
				// 3.5 with 4 rows ceils to 4, and pulling it back to 3 keeps the read in range.
				if (ry1 == src.Height)
				{
					ry1--;
				}

				// read scanlines containing neighbouring source pixels
				src.Read(ry0, buf0);
				src.Read(ry1, buf1);

				double v = ry - Math.Floor(ry);

				for (int x = 0; x < dest.Width; x++)
				{
					// real source coordinates
					double rx = x * dx;

					// neighbouring source coordinates
					int rx0 = (int)Math.Floor(rx);
					int rx1 = (int)Math.Ceiling(rx);
					if (rx1 == src.Width)
					{
						rx1--;
					}

					double u = rx - Math.Floor(rx);

					// Look up the four neighbouring source pixel values
					//
					// (x0,y0)  +---------+  (x1,y0)
					//          |         |
					//          |  (u,v)  |
					//          |         |
					// (x0,y1)  +---------+  (x1,y1)
					double p00 = buf0[rx0];
					double p01 = buf0[rx1];
					double p10 = buf1[rx0];
					double p11 = buf1[rx1];

					// Apply bilinear interpolation
					double p0 = p00 * (1.0 - u) + p01 * u;
					double p1 = p10 * (1.0 - u) + p11 * u;
					double p = p0 * (1.0 - v) + p1 * v;

					// Write result
					destBuffer[x] = (byte)p;
				}

				dest.Write(y, destBuffer);
			}
		}
	}
}
