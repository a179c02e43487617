/*
 * Holds a blur radius, defaulting to 1, editable as a numeric parameter from 1 to 50.
 */
using System.Diagnostics.Contracts;

namespace Obdania.Filters
{
	public sealed class BlurParams
	{
		public BlurParams()
		{
			Radius = 1;
		}

		[Core.NumericParameter(MinValue = 1, MaxValue = 50, DisplayIndex = 1)]
		public int Radius { set; get; }
	}
}
