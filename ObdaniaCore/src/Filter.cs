namespace Obdania.Core
{
	/// <summary>
	/// Base class for filters.
	/// Filters have access to a single channel.
	/// </summary>
	public abstract class Filter
	{
		/// <summary>
		/// Applies the filter from src to dest.
		/// The user must call BeginEdit on Dest immediately before calling this method.
		/// </summary>
		public abstract void Apply(Accessor src, Accessor dest);
	}
}
