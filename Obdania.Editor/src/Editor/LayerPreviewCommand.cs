using Obdania.Core;

namespace Obdania.Editor
{
	/// <summary>
	/// Shows what a command would do to a layer: Apply returns a changed copy and leaves the layer
	/// as it is.
	/// </summary>
	public abstract class LayerPreviewCommand
	{
		internal abstract Layer Apply(Layer layer, Selection selection);
	}

	public sealed class FilterPreviewCommand : LayerPreviewCommand
	{
		private readonly Filter filter;

		public FilterPreviewCommand(Filter filter)
		{
			this.filter = filter;
		}

		internal override Layer Apply(Layer layer, Selection selection)
		{
			Layer copy = layer.Clone();
			copy.Apply(filter, selection);
			return copy;
		}
	}

	public sealed class CompositeFilterPreviewCommand : LayerPreviewCommand
	{
		private readonly CompositeFilter filter;

		public CompositeFilterPreviewCommand(CompositeFilter filter)
		{
			this.filter = filter;
		}

		internal override Layer Apply(Layer layer, Selection selection)
		{
			CompositeLayer copy = (CompositeLayer)layer.Clone();
			copy.Apply(filter, selection);
			return copy;
		}
	}
}
