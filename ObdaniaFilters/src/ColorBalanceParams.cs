/*
 * Defines the three tonal ranges and the colour-balance settings. Each channel takes a signed
 * shift from -100 to 100, zero by default, and the shifts act on one tonal range, midtones by
 * default.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public enum TonalRange {
		Shadows,
		Midtones,
		Highlights
	}

	public sealed class ColorBalanceParams {

		public ColorBalanceParams() {
			Red = 0;
			Green = 0;
			Blue = 0;
			TonalRange = TonalRange.Midtones;
		}

		[NumericParameter(MinValue = -100, MaxValue = 100, DisplayIndex = 0)]
		public int Red { get; set; }

		[NumericParameter(MinValue = -100, MaxValue = 100, DisplayIndex = 1)]
		public int Green { get; set; }

		[NumericParameter(MinValue = -100, MaxValue = 100, DisplayIndex = 2)]
		public int Blue { get; set; }

		[Parameter(DisplayIndex = 3)]
		public TonalRange TonalRange { get; set; }

	}

}
