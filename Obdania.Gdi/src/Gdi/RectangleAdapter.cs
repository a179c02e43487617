/*
 * Converts rectangles between System.Drawing and Obdania.Core. Any rectangle with zero width or
 * height becomes Core's Empty value, and the reverse direction copies all four fields unchanged.
 */
using System;
using System.Drawing;

namespace Obdania.Gdi
{
	public static class RectangleAdapter
	{
		public static Obdania.Core.Rectangle Convert(Rectangle rect)
		{
			if (rect.Width == 0 || rect.Height == 0)
			{
				return Obdania.Core.Rectangle.Empty;
			}
			return new Obdania.Core.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}
		
		public static Rectangle Convert(Obdania.Core.Rectangle rect)
		{
			return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}
