/*
 * Moves each colour channel on its own. The constructor builds one exposure lookup table per
 * channel, and Apply runs each table over its matching channel. The tonal range decides which
 * point of the exposure curve a channel's value shifts.
 */
using System;
using Obdania.Core;

namespace Obdania.Filters {

	public sealed class ColorBalanceFilter : CompositeFilter {
		private readonly LookupTableFilter redAdjustment;
		private readonly LookupTableFilter greenAdjustment;
		private readonly LookupTableFilter blueAdjustment;

		public ColorBalanceFilter(ColorBalanceParams parameters) {
			this.redAdjustment = CreateAdjustment(parameters.Red, parameters.TonalRange);
			this.greenAdjustment = CreateAdjustment(parameters.Green, parameters.TonalRange);
			this.blueAdjustment = CreateAdjustment(parameters.Blue, parameters.TonalRange);
		}

		private static LookupTableFilter CreateAdjustment(int value, TonalRange tonalRange) {
			switch (tonalRange) {
				case TonalRange.Shadows:
					// Only positive values have an effect here. A value of 40 raises the shadow
					// point to 0.4, so inputs at or below 40% become 0. Negative values are
					// clamped to 0.
					return new LookupTableFilter(new ExposureLookupTableFactory(Math.Max(0, value), 0, 100));
				case TonalRange.Midtones:
					// The signed value goes straight into the midtone gamma.
					return new LookupTableFilter(new ExposureLookupTableFactory(0, value, 100));
				case TonalRange.Highlights:
					// Only negative values have an effect here. A value of -30 lowers the
					// highlight point to 0.7, which stretches and brightens the channel.
					return new LookupTableFilter(new ExposureLookupTableFactory(0, 0, 100 + Math.Min(0, value)));
			}
			
			// Reached when the value is none of the three named ranges.
			throw new ArgumentException("Invalid tonal range specified");
		}

		public override void Apply(CompositeAccessor src, CompositeAccessor dest) {
			redAdjustment.Apply(src.Red, dest.Red);
			greenAdjustment.Apply(src.Green, dest.Green);
			blueAdjustment.Apply(src.Blue, dest.Blue);
		}

	}

}
