/*
 * Presents a sub-rectangle of a MaskSelection. It reports its own rectangle as bounds, but passes
 * every slicing, masking and blending call straight to the parent selection, so those results do
 * not depend on the slice's rectangle.
 */
namespace Obdania.Core
{
	/// <summary>
	/// A slice of a MaskSelection.
	/// </summary>
	class MaskSelectionSlice : Selection
	{
		private readonly MaskSelection selection;
		private readonly Rectangle rect;

		internal MaskSelectionSlice(MaskSelection selection, Rectangle rect)
		{
			this.selection = selection;
			this.rect = rect;
		}

		public override Rectangle Bounds
		{
			get { return rect; }
		}

		public override Selection Slice(Rectangle rect)
		{
			return selection.Slice(rect);
		}

		internal override Accessor MaskAccessor(Accessor acc)
		{
			return selection.MaskAccessor(acc);
		}

		internal override Accessor BlendAccessor(Accessor src, Accessor dest)
		{
			return selection.BlendAccessor(src, dest);
		}

		internal override CompositeAccessor BlendAccessor(CompositeAccessor src, CompositeAccessor dest)
		{
			return selection.BlendAccessor(src, dest);
		}
	}
}
