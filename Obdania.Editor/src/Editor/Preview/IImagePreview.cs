/*
 * A rendered preview of the image and its selection, read through accessors, with change events
 * and a SyncRoot object.
 */
using Obdania.Core;

namespace Obdania.Editor.Preview
{
	public interface IImagePreview
	{
		object SyncRoot { get; }

		Rectangle RenderedBounds { get; }

		CompositeAccessor GetPreviewAccessor(Rectangle rect);

		event ContentChangedEventHandler PreviewChanged;

		// Selection

		Accessor GetPreviewSelectionAccessor();

		event ContentChangedEventHandler PreviewSelectionChanged;
	}
}
