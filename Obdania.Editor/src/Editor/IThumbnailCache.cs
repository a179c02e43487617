/*
 * A cache of composite thumbnails stored per layer, with removal of one or all entries.
 */
using Obdania.Core;

namespace Obdania.Editor
{
	public interface IThumbnailCache
	{
		void CacheThumbnail(Layer layer, CompositeLayer thumbnail);
		void RemoveThumbnail(Layer layer);
		void Clear();
	}
}
