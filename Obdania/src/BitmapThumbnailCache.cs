/*
 * Keeps one GDI bitmap per layer, made from a composite thumbnail, and owns every bitmap it holds:
 * caching again, removing or clearing disposes the old bitmap. GetThumbnail hands out the stored
 * bitmap itself, so callers must not dispose it or keep it past the next change for that layer.
 */
using Obdania.Core;
using Obdania.Editor;
using Obdania.Gdi;
using System.Collections.Generic;
using System.Drawing;

namespace Obdania
{
    public sealed class BitmapThumbnailCache : IThumbnailCache
    {
        private readonly IDictionary<Layer, Bitmap> cache;

        public BitmapThumbnailCache()
        {
            this.cache = new Dictionary<Layer, Bitmap>();
        }

        public void CacheThumbnail(Layer layer, CompositeLayer thumbnail)
        {
            // Caching again for the same layer replaces, and disposes, the previous bitmap.
            RemoveThumbnail(layer);
            cache[layer] = BitmapAdapter.FromLayer(thumbnail);
        }

        public Bitmap GetThumbnail(Layer layer)
        {
            Bitmap thumbnail = null;
            // Yields null for a layer with no entry.
            cache.TryGetValue(layer, out thumbnail);
            return thumbnail;
        }

        public void RemoveThumbnail(Layer layer)
        {
            Bitmap thumbnail;
            if (cache.TryGetValue(layer, out thumbnail))
                thumbnail.Dispose();
            cache.Remove(layer);
        }

        public void Clear()
        {
            foreach (Bitmap thumbnail in cache.Values)
                thumbnail.Dispose();
            cache.Clear();
        }
    }
}
