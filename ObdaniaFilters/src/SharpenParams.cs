/*
 * Holds the sharpening amount, from 1 to 10, with 1 as the default.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class SharpenParams {

		public SharpenParams() {
			Amount = 1;
		}

		[NumericParameter(MinValue = 1, MaxValue = 10, DisplayIndex = 1)]
		public int Amount { get; set; }

	}
	
}
