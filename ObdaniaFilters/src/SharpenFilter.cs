/*
 * Builds a sharpening kernel from the amount and runs it over a channel.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class SharpenFilter : Filter {
		private readonly ConvolutionFilter filter;

		public SharpenFilter(SharpenParams parameters) {
			// Amount 1 gives divisor 10 and centre 18. Amount 10 gives divisor 1 and centre 9. The
			// weights always sum to the divisor.
			int divisor = 11 - parameters.Amount;
			int[] kernel = { -1, -1, -1, -1, 0, -1, -1, -1, -1};
			kernel[4] = 8 + divisor;

			filter = new ConvolutionFilter(kernel, divisor, 0);
		}

		public override void Apply(Accessor src, Accessor dest) {
			filter.Apply(src, dest);
		}

	}

}
