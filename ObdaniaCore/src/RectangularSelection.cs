/*
 * A selection covering a whole rectangle with no per-pixel mask. Masking returns the given
 * accessor and blending returns dest unchanged, so writes land directly in the destination.
 */
using System.Diagnostics.Contracts;

namespace Obdania.Core
{
	public sealed class RectangularSelection : Selection
	{
		private readonly Rectangle rect;

		public RectangularSelection(Rectangle rect)
		{
			this.rect = rect;
		}

		public override Rectangle Bounds
		{
			get { return rect; }
		}

		public override Selection Slice(Rectangle rect)
		{
			// Slices are clipped to these bounds.
			return new RectangularSelection(rect.Intersection(this.Bounds));
		}

		internal override Accessor MaskAccessor(Accessor acc)
		{
			return acc;
		}

		internal override Accessor BlendAccessor(Accessor src, Accessor dest)
		{
			return dest;
		}

		internal override CompositeAccessor BlendAccessor(CompositeAccessor src, CompositeAccessor dest)
		{
			return dest;
		}
	}
}
