/*
 * Runs one fixed convolution kernel over a channel. Its nine weights sum to zero, and they are
 * positive toward the upper right and negative toward the lower left.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public class EdgeFilter : Filter {
		private readonly ConvolutionFilter filter;
		
		public EdgeFilter() {
			filter = new ConvolutionFilter(new[] {
				0, 2, 2,
				-2, 0, 2,
				-2, -2, 0
			}, 1, 0);
		}

		public override void Apply(Accessor src, Accessor dest) {
			filter.Apply(src, dest);
		}

	}

}
