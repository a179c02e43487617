/*
 * Selects the region connected to a start point whose colours lie within a threshold of the start
 * pixel's colour, using a queue-driven scanline flood fill. Each dequeued point that is unmarked
 * and close enough is widened west and east into a run. The run is marked in dest, and unmarked
 * pixels above and below it are queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Obdania.Core.SelectionShapes
{
	sealed class ContiguousSelectionShape : SelectionShape
	{
		/// <summary>
		/// The weighted squared colour distance favours green, then red, then blue.
		/// </summary>
		const int RED_WEIGHT = 3;
		const int GREEN_WEIGHT = 4;
		const int BLUE_WEIGHT = 2;
		const int TOTAL_WEIGHT = RED_WEIGHT + GREEN_WEIGHT + BLUE_WEIGHT;

		struct Color
		{
			internal byte r;
			internal byte g;
			internal byte b;

			internal Color(byte r, byte g, byte b)
			{
				this.r = r;
				this.g = g;
				this.b = b;
			}

			public int DistanceSquared(Color other)
			{
				int dr = r - other.r;
				int dg = g - other.g;
				int db = b - other.b;
				return RED_WEIGHT * dr * dr + GREEN_WEIGHT * dg * dg + BLUE_WEIGHT * db * db;
			}

			/// <summary>
			/// Scales the threshold by the weight sum so it compares directly with DistanceSquared.
			/// Threshold 10 gives 9 × 100 = 900, so a pure red difference of 17 (3 × 289 = 867)
			/// matches and 18 (972) does not.
			/// </summary>
			public static int PremultiplyThreshold(byte threshold)
			{
				return TOTAL_WEIGHT * threshold * threshold;
			}
		}

		private readonly Point start;
		private readonly CompositeAccessor src;
		private readonly int threshold;

		internal ContiguousSelectionShape(Point start, CompositeAccessor source, byte threshold)
		{
			this.start = start;
			this.src = source;
			this.threshold = Color.PremultiplyThreshold(threshold);
		}

		internal override void Fill(Accessor dest, byte selectedValue)
		{
			Rectangle bounds = src.Bounds;

			// Rows are read from src and dest with the same indices, so the bounds must agree.
			if (dest.Bounds != bounds)
			{
				throw new ArgumentException("Target accessor must have same bounds as source accessor");
			}

			// To prevent runaway flood fill, make sure the starting point is in bounds.
			if (!bounds.Contains(start))
			{
				return;
			}

			// Normalize coordinate space so that (0,0) is upper left corner of image.
			Point c = new Point(start.X - bounds.X, start.Y - bounds.Y);

			// Queue of unprocessed scanline coordinates
			Queue<Point> q = new Queue<Point>();
			// Queued points are relative to the bounds' upper left corner, matching the row and
			// column indices passed to the accessors.
			q.Enqueue(c);

			int width = bounds.Width;
			byte[] redRow = new byte[width];
			byte[] greenRow = new byte[width];
			byte[] blueRow = new byte[width];
			byte[] destRow = new byte[width];
			byte[] northRow = new byte[width];
			byte[] southRow = new byte[width];

			// Cache flags so we only have to test them once.
			bool hasNorthRow = false;
			bool hasSouthRow = false;

			// Current scanline.
			int y = -1;

			// Reference color.
			src.Red.Read(c.Y, redRow);
			src.Green.Read(c.Y, greenRow);
			src.Blue.Read(c.Y, blueRow);
			// Every candidate is compared with this seed colour, not with its neighbour, so the
			// region cannot drift gradually away from it.
			Color refCol = new Color(redRow[c.X], greenRow[c.X], blueRow[c.X]);

			while (q.Count > 0)
			{
				c = q.Dequeue();

				// Scanline cache
				if (y != c.Y)
				{
					// Edge rows have no neighbour on one side; these flags skip reading rows
					// outside the bounds.
					hasNorthRow = (c.Y > 0);
					hasSouthRow = (c.Y < bounds.Height - 1);

					src.Red.Read(c.Y, redRow);
					src.Green.Read(c.Y, greenRow);
					src.Blue.Read(c.Y, blueRow);

					dest.Read(c.Y, destRow);

					if (hasNorthRow)
					{
						dest.Read(c.Y - 1, northRow);
					}

					if (hasSouthRow)
					{
						dest.Read(c.Y + 1, southRow);
					}

					y = c.Y;

					Console.WriteLine("Scanline " + y);
				}

				// A point may be queued several times; once its pixel is marked, later copies do
				// nothing.
				if (destRow[c.X] != selectedValue) // if pixel is not selected
				{
					var c1 = new Color(redRow[c.X], greenRow[c.X], blueRow[c.X]);
					if (refCol.DistanceSquared(c1) <= threshold)
					{
						// Sweep west.
						int minX = c.X; // West extent
						for (int x = minX; x > 0; x--)
						{
							Color c2 = new Color(redRow[x - 1], greenRow[x - 1], blueRow[x - 1]);
							if (refCol.DistanceSquared(c2) > threshold) break;
							minX = x - 1;
						}

						// Sweep east.
						int maxX = minX; // East extent
						// The east sweep starts from the west extent, because every pixel between
						// it and the seed has already matched.
						for (int x = maxX; x < width - 1; x++)
						{
							Color c3 = new Color(redRow[x + 1], greenRow[x + 1], blueRow[x + 1]);
							if (refCol.DistanceSquared(c3) > threshold) break;
							maxX = x + 1;
						}

						// Fill extents
						for (int xp = minX; xp <= maxX; xp++)
						{
							destRow[xp] = selectedValue;
						}

						// Test North
						if (hasNorthRow)
						{
							for (int xp = minX; xp <= maxX; xp++)
							{
								if (northRow[xp] != selectedValue)
								{
									q.Enqueue(new Point(xp, c.Y - 1));
								}
							}
						}

						// Test South
						if (hasSouthRow)
						{
							for (int xp = minX; xp <= maxX; xp++)
							{
								if (southRow[xp] != selectedValue)
								{
									q.Enqueue(new Point(xp, c.Y + 1));
								}
							}
						}

						dest.Write(c.Y, destRow);
					}
				}
			}
		}
	}
}
