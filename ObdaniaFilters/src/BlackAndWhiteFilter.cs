/*
 * Turns the image grey with a weighted average of its red, green and blue samples, one row at a
 * time. That grey row is written to each channel chosen in the parameters, and channels not chosen
 * are then copied unchanged from the source.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class BlackAndWhiteFilter : CompositeFilter {
		private readonly BlackAndWhiteParams parameters;

		public BlackAndWhiteFilter(BlackAndWhiteParams parameters) {
			this.parameters = parameters;
		}

		public override void Apply(CompositeAccessor src, CompositeAccessor dest) {
			int width = src.Width;
			byte[] red = new byte[width];
			byte[] green = new byte[width];
			byte[] blue = new byte[width];

			int wr = parameters.Red;
			int wg = parameters.Green;
			int wb = parameters.Blue;
			int sum = wr + wg + wb;
			ChannelSet mask = parameters.Channels;

			for (int y = 0; y < src.Height; y++) {
				src.Red.Read(y, red);
				src.Green.Read(y, green);
				src.Blue.Read(y, blue);

				for (int x = 0; x < red.Length; x++) {
					// This is an integer weighted mean. With the default weights 30, 59 and 11,
					// the pixel (200, 100, 50) gives (6000 + 5900 + 550) / 100 = 124. All-zero
					// weights give 0 instead of a division by zero. Each red sample is overwritten
					// only after it has been read.
					red[x] = (byte)(sum == 0 ? 0 : (red[x] * wr + green[x] * wg + blue[x] * wb) / sum);
				}

				if (mask.HasFlag(ChannelSet.Red)) {
					dest.Red.Write(y, red);
				}
				if (mask.HasFlag(ChannelSet.Green)) {
					dest.Green.Write(y, red);
				}
				if (mask.HasFlag(ChannelSet.Blue)) {
					dest.Blue.Write(y, red);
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
