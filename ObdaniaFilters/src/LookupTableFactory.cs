/*
 * Supplies the byte table that LookupTableFilter indexes by sample value, so it needs 256 entries.
 */
namespace Obdania.Filters {
	public abstract class LookupTableFactory {
		
		public abstract byte[] CreateLookupTable();

	}

}
