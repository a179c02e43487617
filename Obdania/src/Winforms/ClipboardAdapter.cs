/*
 * Moves images between the Windows clipboard and GDI+ images. Reading tries a "PNG" entry first,
 * then the "Format17" entry decoded by CF_DIBV5ToBitmap, then the standard clipboard image.
 * Writing stores both a DIB and a PNG stream. A clipboard ExternalException makes the check return
 * false and the read return null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obdania.Winforms {
	public static class ClipboardAdapter {

		public static bool ContainsImage() {
			try {
				return Clipboard.ContainsData("PNG") || Clipboard.ContainsImage();
			}
			catch (ExternalException) {
				return false;  // Clipboard operation timed out
			}
		}

		public static Image GetImage() {
			try {
				IDataObject data = Clipboard.GetDataObject();
				string[] formats = data.GetFormats();
				if (formats.Contains("PNG")) {
					// Not disposed: an image made from a stream reads from it for its whole life.
					MemoryStream stream = Clipboard.GetData("PNG") as MemoryStream;
					if (stream != null)
						return Image.FromStream(stream);
				}
				if (formats.Contains("Format17")) {
					using (MemoryStream stream = Clipboard.GetData("Format17") as MemoryStream) {
						if (stream != null) {
							Image image = CF_DIBV5ToBitmap(stream.ToArray());
							if (image != null)
								return image;
						}
					}
				}
				return Clipboard.GetImage();
			}
			catch (ExternalException) {
				return null;  // Clipboard operation timed out
			}
		}

		public static void SetImage(Image image) {
			MemoryStream stream = new MemoryStream();
			image.Save(stream, ImageFormat.Png);

			IDataObject data = new DataObject();
			data.SetData(DataFormats.Dib, image);
			data.SetData("PNG", stream);

			try {
				// Passing true keeps the data on the clipboard after the application exits.
				Clipboard.SetDataObject(data, true);
			}
			catch (ExternalException x) {
				MessageBox.Show("Unable to place image on clipboard: " + x.Message, "Obdania", MessageBoxButtons.OK);
			}
		}

		private static Image CF_DIBV5ToBitmap(byte[] data) {
			// Returning null for bytes shorter than the header keeps the header read inside the
			// array.
			if (data == null || data.Length < Marshal.SizeOf(typeof(BITMAPV5HEADER)))
				return null;
			GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
			try {
				BITMAPV5HEADER header = (BITMAPV5HEADER)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(BITMAPV5HEADER));
				if (header.bV5Width <= 0 || header.bV5Height <= 0 || header.bV5Size > (uint)data.Length)
					return null;
				// Each row gets an equal share of the image size, and the height is already known
				// to be positive here. Rows must hold 4 bytes per pixel, and all rows must fit
				// after the header. Example: width 10, height 5 and image size 200 give 40-byte
				// rows.
				long rowSizeLong = (long)header.bV5SizeImage / header.bV5Height;
				if (rowSizeLong < (long)header.bV5Width * 4 || header.bV5Size + (long)header.bV5Height * rowSizeLong > data.Length)
					return null;
				int rowSize = (int)rowSizeLong;
				// A negative stride with a start at the last row reads the rows bottom-up. With
				// 40-byte rows and a height of 5, the first scan line starts 160 bytes past the
				// header.
				using (Bitmap bitmap = new Bitmap(header.bV5Width, header.bV5Height, -rowSize, PixelFormat.Format32bppArgb, new IntPtr(handle.AddrOfPinnedObject().ToInt64() + header.bV5Size + (long)(header.bV5Height - 1) * rowSize))) {
					// The copy owns its pixels, because the wrapper points into the array that is
					// unpinned in finally.
					return new Bitmap(bitmap);
				}
			}
			finally {
				handle.Free();
			}
		}

		/// <summary>
		/// Read with PtrToStructure from the start of the data; only size, width, height and image
		/// size are used.
		/// </summary>
		private struct BITMAPV5HEADER {
			public uint bV5Size;
			public int bV5Width;
			public int bV5Height;
			public ushort bV5Planes;
			public ushort bV5BitCount;
			public uint bV5Compression;
			public uint bV5SizeImage;
			public int bV5XPelsPerMeter;
			public int bV5YPelsPerMeter;
			public ushort bV5ClrUsed;
			public ushort bV5ClrImportant;
			public ushort bV5RedMask;
			public ushort bV5GreenMask;
			public ushort bV5BlueMask;
			public ushort bV5AlphaMask;
			public ushort bV5CSType;
			public IntPtr bV5Endpoints;
			public ushort bV5GammaRed;
			public ushort bV5GammaGreen;
			public ushort bV5GammaBlue;
			public ushort bV5Intent;
			public ushort bV5ProfileData;
			public ushort bV5ProfileSize;
			public ushort bV5Reserved;
		}

	}
}
