/*
 * Holds the exposure settings in percent. The shadow and highlight points run from 0 to 100 and
 * default to 0 and 100. The midtone shift runs from -100 to 100.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class ExposureParams {

		public ExposureParams() {
			Shadows = 0;
			Midtones = 0;
			Highlights = 100;
		}

		[NumericParameter(MinValue = 0, MaxValue = 100, DisplayIndex = 1)]
		public int Shadows { get; set; }

		[NumericParameter(MinValue = -100, MaxValue = 100, DisplayIndex = 2)]
		public int Midtones { get; set; }

		[NumericParameter(MinValue = 0, MaxValue = 100, DisplayIndex = 3)]
		public int Highlights { get; set; }

	}
	
}
