/*
 * Sets every pixel of the accessor to the selected value.
 */
using System.Diagnostics.Contracts;

namespace Obdania.Core.SelectionShapes
{
	sealed class RectangleSelectionShape : SelectionShape
	{
		internal override void Fill(Accessor acc, byte selectedValue)
		{
			acc.Fill(selectedValue);
		}
	}
}
