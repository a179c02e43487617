/*
 * Remaps a channel row by row through a table. The table is requested from the factory on the
 * first Apply and reused for later calls.
 */
using Obdania.Core;

namespace Obdania.Filters {
	public sealed class LookupTableFilter : Filter {
		private readonly LookupTableFactory lookupTableFactory;
		private byte[] table;
		
		public LookupTableFilter(LookupTableFactory lookupTableFactory) {
			this.lookupTableFactory = lookupTableFactory;
		}

		public override void Apply(Accessor src, Accessor dest) {
			byte[] lut = GetTable();
			var buffer = new byte[src.Width];

			for (int y = 0; y < src.Height; y++) {
				src.Read(y, buffer);
				
				for (int i = 0; i < buffer.Length; i++) {
					buffer[i] = lut[buffer[i]];
				}

				dest.Write(y, buffer);
			}
		}

		private byte[] GetTable() {
			// The second check inside the lock lets threads that race on first use build the table
			// only once. Once the table is set, later calls skip the lock.
			if (table == null) {
				lock (this) {
					if (table == null) {
						table = lookupTableFactory.CreateLookupTable();
					}
				}
			}

			return table;
		}

	}

}
