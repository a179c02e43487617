/*
 * Packs GDI+ property items into one flat little-endian blob and unpacks it again. Each record is
 * a 2-byte id, a 2-byte type, a 4-byte value length and then the value bytes. Deserialize needs
 * fresh PropertyItem instances, which PropertyItemFactory obtains from a cached image loaded from
 * an embedded resource.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Obdania.Gdi
{
	public static class PropertyItemSerializer
	{
		/// <summary>
		/// items is enumerated twice, first to size the buffer and then to fill it, so it must
		/// yield the same items both times.
		/// </summary>
		public static byte[] Serialize(IEnumerable<System.Drawing.Imaging.PropertyItem> items)
		{
			int totalBytes = 0;
			foreach (var item in items)
			{
				// Each record costs 8 header bytes plus its value; for example, a 3-byte value
				// takes 11 bytes.
				totalBytes += 2+2+4+item.Value.Length;
			}

			byte[] buf = new byte[totalBytes];
			int i = 0;
			foreach (var item in items)
			{
				// PropertyID (2), Type (2), Length (4), Value (variable)
				buf.SetWord(i, (ushort)item.Id);
				i += 2;
				buf.SetWord(i, (ushort)item.Type);
				i += 2;
				var bytes = item.Value;
				buf.SetLong(i, bytes.Length);
				i += 4;
				Array.Copy(bytes, 0, buf, i, bytes.Length);
				i += bytes.Length;
			}

			return buf;
		}
		
		public static IEnumerable<System.Drawing.Imaging.PropertyItem> Deserialize(byte[] buffer)
		{
			var items = new List<System.Drawing.Imaging.PropertyItem>();
			int i = 0;
			// Records are read back to back until the buffer ends. A truncated final record makes
			// GetWord or Array.Copy throw instead of yielding a partial item.
			while (i < buffer.Length)
			{
				// PropertyID (2), Type (2), Length (4), Value (variable)
				ushort id = buffer.GetWord(i);
				i += 2;
				ushort type = buffer.GetWord(i);
				i += 2;
				int length = buffer.GetLong(i);
				i += 4;
				byte[] value = new byte[length];
				Array.Copy(buffer, i, value, 0, length);
				i += length;
				
				var item = PropertyItemFactory.CreatePropertyItem();
				item.Id = id;
				// The type was written as the ushort bit pattern of the short, so this cast
				// restores the original value, including negative values.
				item.Type = (short)type;
				item.Len = length;
				item.Value = value;
				
				items.Add(item);
			}

			return items;
		}
	}

	static class PropertyItemFactory
	{
		/// <summary>
		/// Loaded on the first call and kept for the process lifetime.
		/// </summary>
		static System.Drawing.Image image;

		public static System.Drawing.Imaging.PropertyItem CreatePropertyItem()
		{
			if (image == null)
			{
				// property items can only be created by loading a bitmap from a stream
				var assembly = Assembly.GetExecutingAssembly();
				var stream = assembly.GetManifestResourceStream(typeof(PropertyItemFactory), "dummy.png");
				image = System.Drawing.Image.FromStream(stream);
			}
			// Callers overwrite every field of the item this returns.
			return image.PropertyItems[0];
		}
	}
}
