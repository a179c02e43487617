using System.Diagnostics.Contracts;

namespace Obdania.Core
{
	/// <summary>
	/// Base class for composite filters.
	/// 
	/// A composite filter is a filter that has access to the alpha channel of the image.
	/// It can be used for filters that must operate on grayscale images, for example edge detection.
	/// </summary>
	public abstract class CompositeFilter
	{
		/// <summary>
		/// Applies the filter from src to dest.
		/// 
		/// The user must call BeginEdit on Dest immediately before calling this method.
		/// 
		/// </summary>
		public abstract void Apply(CompositeAccessor src, CompositeAccessor dest);
	}
}
