/*
 * Builds tone curves with 256 entries and with 65536 entries. Each curve applies a gamma taken
 * from the midtone setting, then stretches the span between the shadow and highlight points to the
 * full range.
 */
using System;

namespace Obdania.Filters {

	internal class ExposureLookupTableFactory : LookupTableFactory {
		private readonly double shadows;
		private readonly double gamma;
		private readonly double highlights;
		
		public ExposureLookupTableFactory(int shadows, int midtones, int highlights) {
			this.shadows = shadows / 100.0;
			this.gamma = 1.0 / (1.0 + midtones / 100.0);
			this.highlights = highlights / 100.0;
		}

		public override byte[] CreateLookupTable() {
			var table = new byte[256];
			// A midtone value of -100 makes the gamma infinite, and shadows that are not below
			// highlights leave the stretch no width. In both cases the table stays all zero.
			if (IsInvalid()) {
				return table;
			}

			for (int i = 0; i < table.Length; i++) {
				double x = i / 255.0;
				table[i] = (byte)(255.0 * Adjust(x));
			}

			return table;
		}

		public ushort[] CreateTable16() {
			var table = new ushort[65536];
			if (IsInvalid()) {
				return table;
			}

			for (int i = 0; i < table.Length; i++) {
				double x = i / 65535.0;
				table[i] = (ushort)(65535.0 * Adjust(x));
			}

			return table;
		}

		private bool IsInvalid() {
			return double.IsInfinity(gamma) || shadows >= highlights;
		}

		private double Adjust(double x) {
			// Example with shadows 0.2, highlights 0.8 and gamma 1: input 128 gives x ≈ 0.502.
			// Then (0.502 − 0.2) / 0.6 ≈ 0.503, which is stored as 128. Inputs of 51 or lower
			// clamp to 0.
			x = (Math.Pow(x, gamma) - shadows) / (highlights - shadows);
			if (x < 0) {
				x = 0;
			}
			if (x > 1) {
				x = 1;
			}

			return x;
		}

	}

}
