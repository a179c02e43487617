/*
 * Runs one fixed convolution kernel over a channel. Its nine weights sum to 1, and they are
 * negative toward the upper left and positive toward the lower right.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public class EmbossFilter : Filter {
		private readonly ConvolutionFilter filter;

		public EmbossFilter() {
			filter = new ConvolutionFilter(new []{
				-1, -1, 0,
				-1, 1, 1,
				0, 1, 1
			}, 1, 0);
		}

		public override void Apply(Accessor src, Accessor dest) {
			filter.Apply(src, dest);
		}

	}

}
