/*
 * Holds the settings for grey conversion: a weight from 0 to 100 for each channel, 30, 59 and 11
 * by default, and the channels that receive the grey result.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class BlackAndWhiteParams {

		public BlackAndWhiteParams() {
			Red = 30;
			Green = 59;
			Blue = 11;
			Channels = ChannelSet.RGB;
		}

		[NumericParameter(MinValue = 0, MaxValue = 100, DisplayIndex = 1)]
		public int Red { get; set; }

		[NumericParameter(MinValue = 0, MaxValue = 100, DisplayIndex = 2)]
		public int Green { get; set; }

		[NumericParameter(MinValue = 0, MaxValue = 100, DisplayIndex = 3)]
		public int Blue { get; set; }

		[Parameter(DisplayIndex = 4)]
		public ChannelSet Channels { get; set; }

	}
	
}
