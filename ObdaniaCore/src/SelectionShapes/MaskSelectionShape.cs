/*
 * Copies a mask's coverage into the accessor: wherever the mask byte is non-zero the selected
 * value is written, and other pixels keep their value.
 */
using System.Diagnostics.Contracts;

namespace Obdania.Core.SelectionShapes
{
	sealed class MaskSelectionShape : SelectionShape
	{
		private readonly Accessor mask;

		internal MaskSelectionShape(Accessor mask)
		{
			this.mask = mask;
		}

		internal override void Fill(Accessor acc, byte selectedValue)
		{
			byte[] maskBuffer = new byte[mask.Width];
			byte[] buffer = new byte[acc.Width];

			// Rows are indexed together, so the mask needs at least the accessor's height and
			// width.
			for (int y = 0; y < acc.Height; y++)
			{
				mask.Read(y, maskBuffer);
				acc.Read(y, buffer);
				Fill(maskBuffer, buffer, selectedValue);
				acc.Write(y, buffer);
			}
		}

		private void Fill(byte[] maskBuffer, byte[] buffer, byte selectedValue)
		{
			for (int x = 0; x < buffer.Length; x++)
			{
				if (maskBuffer[x] > 0)
				{
					buffer[x] = selectedValue;
				}
			}
		}
	}
}
