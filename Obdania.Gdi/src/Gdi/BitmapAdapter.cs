/*
 * Converts between GDI+ bitmaps and CompositeLayer channel data one row at a time. Each direction
 * locks the bitmap's pixels and copies a row between unmanaged memory and a managed row buffer
 * with Marshal.Copy. It then splits the row into separate red, green, blue and alpha arrays for
 * the accessor, or interleaves those arrays back into the row. The pointer steps by Stride per
 * row, and the bits are unlocked in finally even when a copy throws.
 */
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using Rect = Obdania.Core.Rectangle;
using System.Drawing.Imaging;
using System;
using System.Runtime.InteropServices;
using Obdania.Core;

namespace Obdania.Gdi
{
	public static class BitmapAdapter
	{
		/// <summary>
		/// A layer gets an alpha channel only when the bitmap's pixel format carries alpha;
		/// otherwise the layer is built opaque with three channels.
		/// </summary>
		public static CompositeLayer ToLayer(Bitmap bitmap)
		{
			if (System.Drawing.Image.IsAlphaPixelFormat(bitmap.PixelFormat))
			{
				return ToLayerAlpha(bitmap);
			}
			else
			{
				return ToLayerOpaque(bitmap);
			}
		}
		
		public static CompositeLayer ToLayerOpaque(Bitmap bitmap)
		{
			int width = bitmap.Width;
			int height = bitmap.Height;

			CompositeLayerBuilder layerBuilder = new CompositeLayerBuilder(new Rect(0, 0, width, height), false);

			// Requesting Format24bppRgb makes GDI+ convert whatever the source format is, so the
			// loop can assume 3 bytes per pixel.
			BitmapData data = bitmap.LockBits(RectangleAdapter.Convert(layerBuilder.Bounds), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			try
			{
				CompositeAccessor acc = layerBuilder.GetCompositeAccessor();
				
				IntPtr ptr = data.Scan0;

				// Only 3 bytes per pixel are copied, because Stride can be larger than this. For
				// example, a row 5 pixels wide has 15 data bytes and a stride of 16.
				int bytes = 3 * width;
				byte[] row = new byte[bytes];
				
				// BitmapData PixelFormat.Format24bppRgb stores BGR not RGB
				byte[] redBuffer = new byte[width];
				byte[] greenBuffer = new byte[width];
				byte[] blueBuffer = new byte[width];
				
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(ptr, row, 0, bytes);
					
					for (int x = 0, i = 0; x < width; x++)
					{
						blueBuffer[x] = row[i++];
						greenBuffer[x] = row[i++];
						redBuffer[x] = row[i++];
					}
					
					acc.Red.Write(y, redBuffer);
					acc.Green.Write(y, greenBuffer);
					acc.Blue.Write(y, blueBuffer);
					
					// Advancing by Stride rather than by the copied byte count skips any row
					// padding.
					ptr += data.Stride;
				}
				
				return layerBuilder.Build();
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
		
		public static CompositeLayer ToLayerAlpha(Bitmap bitmap)
		{
			int width = bitmap.Width;
			int height = bitmap.Height;

			CompositeLayerBuilder layerBuilder = new CompositeLayerBuilder(new Rect(0, 0, width, height), true);

			// Locking as Format32bppArgb gives 4 bytes per pixel. The alpha values are straight,
			// not premultiplied, and are copied unchanged into the layer.
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				CompositeAccessor acc = layerBuilder.GetCompositeAccessor();
				
				IntPtr ptr = data.Scan0;

				int bytes = 4 * width;
				byte[] row = new byte[bytes];
				
				// BitmapData PixelFormat.Format32bppArgb stores BGRA not RGBA
				byte[] redBuffer = new byte[width];
				byte[] greenBuffer = new byte[width];
				byte[] blueBuffer = new byte[width];
				byte[] alphaBuffer = new byte[width];
				
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(ptr, row, 0, bytes);
					
					for (int x = 0, i = 0; x < width; x++)
					{
						blueBuffer[x] = row[i++];
						greenBuffer[x] = row[i++];
						redBuffer[x] = row[i++];
						alphaBuffer[x] = row[i++];
					}
					
					acc.Red.Write(y, redBuffer);
					acc.Green.Write(y, greenBuffer);
					acc.Blue.Write(y, blueBuffer);
					acc.Alpha.Write(y, alphaBuffer);
					
					ptr += data.Stride;
				}

				// create layer
				return layerBuilder.Build();
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
		
		/// <summary>
		/// The overloads below all funnel into the four-argument FromCompositeAccessor. A missing
		/// bitmap is passed on as null and a missing rectangle defaults to the full bounds.
		/// </summary>
		public static Bitmap FromLayer(CompositeLayer layer)
		{
			return FromLayer(layer, layer.Bounds);
		}

		public static Bitmap FromLayer(CompositeLayer layer, Rect rect)
		{
			return FromLayer(layer, null, rect);
		}

		public static Bitmap FromLayer(CompositeLayer layer, Bitmap bitmap)
		{
			return FromLayer(layer, bitmap, layer.Bounds);
		}

		public static Bitmap FromLayer(CompositeLayer layer, Bitmap bitmap, Rect rect)
		{
			// The accessor covers only rect, but the bitmap is sized to the whole layer. The
			// rect's pixels therefore land at their own position, and any other pixels keep
			// whatever the bitmap already held.
			return FromCompositeAccessor(layer.GetCompositeAccessor(rect), bitmap, layer.Bounds);
		}

		public static Bitmap FromCompositeAccessor(CompositeAccessor acc)
		{
			return FromCompositeAccessor(acc, acc.Bounds);
		}

		public static Bitmap FromCompositeAccessor(CompositeAccessor acc, Rect bounds)
		{
			return FromCompositeAccessor(acc, null, bounds);
		}

		public static Bitmap FromCompositeAccessor(CompositeAccessor acc, Bitmap bitmap)
		{
			return FromCompositeAccessor(acc, bitmap, acc.Bounds);
		}

		public static Bitmap FromCompositeAccessor(CompositeAccessor acc, Bitmap bitmap, Obdania.Core.Rectangle bounds)
		{
			// A supplied bitmap is reused only when its size and format already match. Otherwise a
			// new bitmap is created, so callers must use the returned bitmap rather than assume
			// theirs was filled.
			if (bitmap == null || bitmap.Width != bounds.Width || bitmap.Height != bounds.Height || bitmap.PixelFormat != PixelFormat.Format32bppArgb)
			{
				bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
			}

			// The loops span the accessor's area, which can be smaller than the bitmap.
			int width = acc.Bounds.Width;
			int height = acc.Bounds.Height;
			
			// The whole bitmap is locked and the accessor's area, which must lie within bounds, is
			// reached by offset: Mono's GDI+ also writes a partial lock's rows at the top left.
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				// The start pointer is offset to the accessor's top-left pixel. For example, an
				// area at (10, 20) with a stride of 400 starts 20*400 + 10*4 = 8040 bytes in.
				IntPtr ptr = data.Scan0 + acc.Bounds.Y * data.Stride + acc.Bounds.X * 4;

				int bytes = 4 * width;
				byte[] row = new byte[bytes];
				
				// BitmapData PixelFormat.Format32bppArgb stores BGRA not RGBA
				byte[] redBuffer = new byte[width];
				byte[] greenBuffer = new byte[width];
				byte[] blueBuffer = new byte[width];
				byte[] alphaBuffer = new byte[width];
				// Alpha is prefilled with 255 and only overwritten when the accessor has an alpha
				// channel, so layers without one come out fully opaque.
				for (int i = 0; i < alphaBuffer.Length; i++)
				{
					alphaBuffer[i] = 255;
				}
				
				for (int y = 0; y < height; y++)
				{
					acc.Red.Read(y, redBuffer);
					acc.Green.Read(y, greenBuffer);
					acc.Blue.Read(y, blueBuffer);
					if (acc.Alpha != null) acc.Alpha.Read(y, alphaBuffer);
					
					for (int x = 0, i = 0; x < width; x++)
					{
						row[i++] = blueBuffer[x];
						row[i++] = greenBuffer[x];
						row[i++] = redBuffer[x];
						row[i++] = alphaBuffer[x];
					}
					
					Marshal.Copy(row, 0, ptr, bytes);
					
					ptr += data.Stride;
				}

				return bitmap;
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
	}
}
