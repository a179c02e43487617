using Obdania.Core;

namespace Obdania.Filters {
	/// <summary>
	/// Stretches levels so the 1st and 99th percentiles of the histogram become black and white.
	/// </summary>
	public sealed class AutoExposureFilter : CompositeFilter {

		public override void Apply(CompositeAccessor src, CompositeAccessor dest) {
			var histogram = Histogram.Create(src);
			byte shadows = histogram.GetPercentile(1);
			byte highlights = histogram.GetPercentile(99);

			ExposureParams parameters = new ExposureParams();
			// Percentiles run from 0 to 255 and are scaled to 0 to 100 with integer division; for
			// example 230 gives 90.
			parameters.Shadows = shadows * 100 / 255;
			parameters.Highlights = highlights * 100 / 255;
			// A uniform or very flat image has nothing to stretch, so its levels are kept as they
			// are instead of an invalid table turning them black.
			if (parameters.Shadows >= parameters.Highlights) {
				parameters.Shadows = 0;
				parameters.Highlights = 100;
			}

			ExposureFilter filter = new ExposureFilter(parameters);
			filter.Apply(src.Red, dest.Red);
			filter.Apply(src.Green, dest.Green);
			filter.Apply(src.Blue, dest.Blue);
		}

	}

}
