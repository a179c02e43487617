/*
 * Maps each sample of one channel through an exposure lookup table. The table is built from the
 * shadow, midtone and highlight settings, the first time the inner filter is applied.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class ExposureFilter : Filter {
		private readonly LookupTableFilter filter;

		public ExposureFilter(ExposureParams parameters) {
			filter = new LookupTableFilter(new ExposureLookupTableFactory(parameters.Shadows, parameters.Midtones, parameters.Highlights));
		}

		public override void Apply(Accessor src, Accessor dest) {
			filter.Apply(src, dest);
		}

	}

}
