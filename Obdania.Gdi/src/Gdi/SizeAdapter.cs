/*
 * Converts sizes between System.Drawing and Obdania.Core. A zero width or height maps to Core's
 * Zero size, and the reverse direction copies both dimensions as they are.
 */
using System.Drawing;
using System;

namespace Obdania.Gdi
{
	public static class SizeAdapter
	{
		public static Obdania.Core.Size Convert(Size size)
		{
			if (size.Width == 0 || size.Height == 0)
			{
				return Obdania.Core.Size.Zero;
			}
			return new Obdania.Core.Size(size.Width, size.Height);
		}
		
		public static Size Convert(Obdania.Core.Size size)
		{
			return new Size(size.Width, size.Height);
		}
	}
}
