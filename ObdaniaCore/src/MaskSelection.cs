using Obdania.Core.Accessors;
using Obdania.Core.SelectionShapes;

namespace Obdania.Core
{
	/// <summary>
	/// A selection held as an 8-bit mask: 255 is fully selected, 0 not selected, and values
	/// between select partly. The mask channel is shared with mementos and copied on write.
	/// </summary>
	public sealed class MaskSelection : Selection
	{
		private const byte Selected = 255;

		private Channel mask;

		public MaskSelection()
		{
			this.mask = new Channel(Rectangle.Empty);
		}

		public override Rectangle Bounds
		{
			get { return mask.Bounds; }
		}

		public override Selection Slice(Rectangle rect)
		{
			return new MaskSelectionSlice(this, rect.Intersection(Bounds));
		}

		public MaskSelectionMemento CreateMemento()
		{
			return new MaskSelectionMemento { mask = mask.CloneFrozen() };
		}

		public void Restore(MaskSelectionMemento memento)
		{
			this.mask = memento.mask;
		}

		public void SelectRectangle(Rectangle rect, SelectionMode mode)
		{
			Select(new RectangleSelectionShape(), rect, mode);
		}

		public void SelectEllipse(Rectangle rect, SelectionMode mode)
		{
			Select(new EllipseSelectionShape(rect), rect, mode);
		}

		/// <summary>
		/// Selects the pixels where the mask is not zero, such as a traced outline.
		/// </summary>
		public void SelectMask(Accessor mask, SelectionMode mode)
		{
			Select(new MaskSelectionShape(mask), mask.Bounds, mode);
		}

		/// <summary>
		/// Selects the area around start whose colour lies within threshold of the colour at start.
		/// </summary>
		public void SelectContiguous(Point start, CompositeAccessor source, byte threshold, SelectionMode mode)
		{
			Select(new ContiguousSelectionShape(start, source, threshold), source.Bounds, mode);
		}

		/// <summary>
		/// Selects what was not selected within the given bounds (normally the image's).
		/// </summary>
		public void InvertSelection(Rectangle rect)
		{
			Channel inverted = mask.GetCroppedCopy(rect);
			Accessor acc = inverted.GetAccessor();
			byte[] buffer = new byte[acc.Width];
			for (int y = 0; y < acc.Height; y++)
			{
				acc.Read(y, buffer);
				for (int x = 0; x < buffer.Length; x++)
				{
					buffer[x] = Pixel8.Invert(buffer[x]);
				}
				acc.Write(y, buffer);
			}
			this.mask = inverted;
			Trim();
		}

		/// <summary>
		/// Grows the mask to hold rect as well; the new area is not selected.
		/// </summary>
		public void ExpandTo(Rectangle rect)
		{
			this.mask = mask.GetCroppedCopy(Bounds.Union(rect));
		}

		/// <summary>
		/// A read-only view of the whole mask.
		/// </summary>
		public Accessor GetAccessor()
		{
			return mask.GetAccessor().AsReadOnly();
		}

		internal Accessor GetWritableAccessor(Rectangle rect)
		{
			if (mask.IsFrozen)
			{
				this.mask = mask.Clone();
			}
			return mask.GetAccessor(rect);
		}

		internal override Accessor MaskAccessor(Accessor acc)
		{
			return new MaskingAccessor(acc, GetMask(acc.Bounds));
		}

		internal override Accessor BlendAccessor(Accessor src, Accessor dest)
		{
			return new BlendingAccessor(src, dest, GetMask(dest.Bounds));
		}

		internal override CompositeAccessor BlendAccessor(CompositeAccessor src, CompositeAccessor dest)
		{
			Accessor m = GetMask(dest.Bounds);
			Accessor alpha = dest.Alpha == null ? null : new BlendingAccessor(src.Alpha ?? dest.Alpha, dest.Alpha, m);
			return new CompositeAccessor(new BlendingAccessor(src.Red, dest.Red, m), new BlendingAccessor(src.Green, dest.Green, m),
			                             new BlendingAccessor(src.Blue, dest.Blue, m), alpha);
		}

		/// <summary>
		/// The mask over rect; parts of rect outside the mask read as not selected.
		/// </summary>
		private Accessor GetMask(Rectangle rect)
		{
			return mask.Bounds.Contains(rect) ? mask.GetAccessor(rect) : mask.GetCroppedCopy(rect).GetAccessor();
		}

		private void Select(SelectionShape shape, Rectangle rect, SelectionMode mode)
		{
			switch (mode)
			{
			case SelectionMode.Add:
				ExpandTo(rect);
				shape.Fill(GetWritableAccessor(rect), Selected);
				break;

			case SelectionMode.Subtract:
				// The shape is drawn apart first, so only the pixels it covers are cleared.
				Channel shapeMask = new Channel(rect);
				shape.Fill(shapeMask.GetAccessor(), Selected);
				Rectangle r = rect.Intersection(Bounds);
				if (!r.IsEmpty)
				{
					new MaskSelectionShape(shapeMask.GetAccessor(r)).Fill(GetWritableAccessor(r), 0);
				}
				Trim();
				break;

			default:
				this.mask = new Channel(rect);
				shape.Fill(mask.GetAccessor(), Selected);
				break;
			}
		}

		/// <summary>
		/// Shrinks the mask to the pixels that are still selected, so that a selection with none
		/// left is empty.
		/// </summary>
		private void Trim()
		{
			BoundsTracker tracker = new BoundsTracker();
			Rectangle bounds = Bounds;
			byte[] buffer = new byte[bounds.Width];
			Accessor acc = mask.GetAccessor();
			for (int y = 0; y < bounds.Height; y++)
			{
				acc.Read(y, buffer);
				for (int x = 0; x < buffer.Length; x++)
				{
					if (buffer[x] != 0)
					{
						tracker.Include(bounds.X + x, bounds.Y + y);
					}
				}
			}
			this.mask = mask.GetCroppedCopy(tracker.Bounds);
		}
	}
}
