/*
 * Holds the saturation percentage, from 0 to 200 with 100 as the default, and the channels that
 * receive the result.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class SaturationParams {

		public SaturationParams() {
			Saturation = 100;
			Channels = ChannelSet.RGB;
		}

		[NumericParameter(MinValue = 0, MaxValue = 200, DisplayIndex = 1)]
		public int Saturation { get; set; }

		[Parameter(DisplayIndex = 4)]
		public ChannelSet Channels { get; set; }

	}
	
}
