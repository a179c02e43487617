/*
 * Changes saturation by blending each pixel between its grey intensity and its own colour. The
 * blend weight is computed once from the saturation percentage. Rows from all three channels are
 * read and blended, then written only to the selected channels. Unselected channels are copied
 * from the source afterwards.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class SaturationFilter : CompositeFilter {
		private readonly SaturationParams parameters;

		public SaturationFilter(SaturationParams parameters) {
			this.parameters = parameters;
		}

		public override void Apply(CompositeAccessor src, CompositeAccessor dest) {
			int width = src.Width;
			byte[] red = new byte[width];
			byte[] green = new byte[width];
			byte[] blue = new byte[width];
			
			// Scales 100 minus the saturation into a blend weight. Saturation 0 gives 255, 100
			// gives 0, and 150 gives -127, so values above 100 make the weight negative.
			int a = (100 - parameters.Saturation) * 255 / 100;
			ChannelSet mask = parameters.Channels;

			for (int y = 0; y < src.Height; y++) {
				src.Red.Read(y, red);
				src.Green.Read(y, green);
				src.Blue.Read(y, blue);

				for (int x = 0; x < red.Length; x++) {
					// The intensity is taken from the pixel before any of its channels are
					// overwritten. The three blends after it each read their own original sample.
					byte intensity = Pixel8.Desaturate(red[x], green[x], blue[x]);
					red[x] = Pixel8.Blend(intensity, red[x], a);
					green[x] = Pixel8.Blend(intensity, green[x], a);
					blue[x] = Pixel8.Blend(intensity, blue[x], a);
				}

				if (mask.HasFlag(ChannelSet.Red)) {
					dest.Red.Write(y, red);
				}
				if (mask.HasFlag(ChannelSet.Green)) {
					dest.Green.Write(y, green);
				}
				if (mask.HasFlag(ChannelSet.Blue)) {
					dest.Blue.Write(y, blue);
				}
			}

			if (!mask.HasFlag(ChannelSet.Red)) {
				Accessor.Copy(src.Red, dest.Red);
			}
			if (!mask.HasFlag(ChannelSet.Green)) {
				Accessor.Copy(src.Green, dest.Green);
			}
			if (!mask.HasFlag(ChannelSet.Blue)) {
				Accessor.Copy(src.Blue, dest.Blue);
			}
		}

	}

}
