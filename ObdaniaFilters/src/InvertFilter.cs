/*
 * Inverts one channel row by row, passing each sample through Pixel8.Invert and writing the row to
 * the same index in the destination.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class InvertFilter : Filter {

		public override void Apply(Accessor src, Accessor dest) {
			var buffer = new byte[src.Width];

			for (int y = 0; y < src.Height; y++) {
				src.Read(y, buffer);

				for (int i = 0; i < buffer.Length; i++) {
					buffer[i] = Pixel8.Invert(buffer[i]);
				}

				dest.Write(y, buffer);
			}
		}

	}

}
