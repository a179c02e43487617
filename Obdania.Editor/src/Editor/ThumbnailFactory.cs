/*
 * Makes small layer copies that fit a square box while keeping the image's aspect ratio. The
 * constructor fixes the thumbnail size once. CreateThumbnail then scales each layer's bounds by
 * the same factors, resizes with bilinear sampling and crops the result to that size.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor
{
	public sealed class ThumbnailFactory
	{
		private readonly Rectangle imageBounds;
		private readonly Size thumbnailSize;

		public ThumbnailFactory(Rectangle imageBounds, int thumbnailSize)
		{
			this.imageBounds = imageBounds;

			// The longer side gets the full size and the other side shrinks in proportion, with
			// integer division rounding down: an 800x600 image at 100 gives 100x75. A square image
			// takes the else branch, which gives 100x100.
			if (imageBounds.Width > imageBounds.Height)
			{
				int h = thumbnailSize * imageBounds.Height / imageBounds.Width;
				this.thumbnailSize = new Size(thumbnailSize, h);
			}
			else
			{
				int w = thumbnailSize * imageBounds.Width / imageBounds.Height;
				this.thumbnailSize = new Size(w, thumbnailSize);
			}
		}

		public Layer CreateThumbnail(Layer layer)
		{
			var bounds = layer.Bounds;

			// scale to fit
			var scaledBounds = new Rectangle(
				thumbnailSize.Width * bounds.X / imageBounds.Width,
				thumbnailSize.Height * bounds.Y / imageBounds.Height,
				Math.Max(1, thumbnailSize.Width * bounds.Width / imageBounds.Width),
				Math.Max(1, thumbnailSize.Height * bounds.Height / imageBounds.Height));

			// Each side is at least one pixel, so tiny layers still resize. Example: in an 800x600
			// image with a 100x75 thumbnail, bounds (-80,0,400,300) scale to (-10,0,50,37).
			var result = layer.GetResizedCopy(scaledBounds, ResamplingAlgorithm.Bilinear);

			// crop to correct negative origin
			result.Crop(new Rectangle(Point.Zero, thumbnailSize));

			return result;
		}
	}
}
