/*
 * Base class for image codecs backed by System.Drawing; a subclass supplies only the GDI+
 * ImageFormat and whether the format carries alpha. Read decodes the stream into a bitmap, copies
 * it into a single layer and keeps the bitmap's property items as a serialized "EXIF" metadata
 * blob. Write renders every layer of the image into one composite layer, converts it to a bitmap,
 * reapplies the stored property items and saves in the subclass's format. Both report a fixed
 * fidelity that subclasses may override.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Obdania.Core;
using System;
using Rectangle = System.Drawing.Rectangle;
using Image = Obdania.Core.Image;

namespace Obdania.Gdi
{
	public abstract class GdiImageCodec : ImageCodec
	{
		protected abstract ImageFormat GdiImageFormat { get; }

		protected abstract bool IsAlphaFormat
		{
			get;
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override Image Read(Stream stream, out ImageFidelity fidelity)
		{
			// All pixel and property access happens inside this using block, while the stream is
			// still backing the bitmap.
			using (var bitmap = new System.Drawing.Bitmap(stream))
			{
				var image = new Image(bitmap.Width, bitmap.Height);

				// Only the first frame, active on load, is read: Mono's GDI+ gives a still GIF no
				// Time dimension, so selecting along it would throw.
				for (int i = 0; i < 1; i++)
				{
					// The subclass's IsAlphaFormat flag chooses the conversion here, not the
					// bitmap's actual pixel format as BitmapAdapter.ToLayer would.
					var layer = IsAlphaFormat ? BitmapAdapter.ToLayerAlpha(bitmap) : BitmapAdapter.ToLayerOpaque(bitmap);
					layer.Name = "Layer " + (i+1);
					
					image.Layers.Add(layer);
				}
				
				// Property items are stored as the raw blob from PropertyItemSerializer, so Write
				// can restore them unchanged.
				image.Metadata["EXIF"] = PropertyItemSerializer.Serialize(bitmap.PropertyItems);
				
				fidelity = ReadFidelity;
				return image;
			}
		}

		public override void Write(Image image, Stream stream, out ImageFidelity fidelity)
		{
			CompositeLayer compositeLayer = new CompositeLayer(image.Bounds);
			if (IsAlphaFormat)
			{
				// Starting the alpha channel transparent leaves pixels that no layer covers
				// transparent in the saved file.
				compositeLayer.AddAlphaChannel(InitialAlphaContent.Transparent);
			}
			
			image.Render(compositeLayer);
			
			using (Bitmap bitmap = BitmapAdapter.FromLayer(compositeLayer))
			{
				UpdateMetadata(bitmap, image.Metadata["EXIF"]);
				bitmap.Save(stream, this.GdiImageFormat);
			}
			
			fidelity = WriteFidelity;
		}
		
		/// <summary>
		/// Failures are swallowed both for the whole blob and per item. A malformed blob or a
		/// property that GDI+ refuses just drops that metadata, and the save still goes ahead.
		/// </summary>
		private void UpdateMetadata(Bitmap bitmap, byte[] serializedMetadata)
		{
			if (serializedMetadata == null)
			{
				return;
			}
			
			try
			{
				var metadata = PropertyItemSerializer.Deserialize(serializedMetadata);
				foreach (var item in metadata)
				{
					try
					{
						bitmap.SetPropertyItem(item);
					}
					catch (Exception)
					{
					}
				}	
			}
			catch (Exception)
			{
			}
		}

		protected virtual FrameDimension FrameDimension
		{
			get { return FrameDimension.Page; }
		}

		protected virtual ImageFidelity ReadFidelity
		{
			get { return ImageFidelity.ConversionLoss; }
		}

		protected virtual ImageFidelity WriteFidelity
		{
			get { return ImageFidelity.ConversionLoss | ImageFidelity.UnsupportedFeatures; }
		}
	}
}
