using Obdania.Core;

namespace Obdania.Editor
{
	/// <summary>
	/// Undoes adding a layer by removing it, and redoes it by inserting it at the same index.
	/// </summary>
	internal sealed class AddLayerOperation : IUndoableOperation
	{
		private readonly string name;
		private readonly Session session;
		private readonly Layer layer;
		private readonly int index;

		internal AddLayerOperation(string name, Session session, Layer layer, int index)
		{
			this.name = name;
			this.session = session;
			this.layer = layer;
			this.index = index;
		}

		public string Name
		{
			get { return name; }
		}

		public void Undo()
		{
			session.Image.Layers.Remove(layer);
		}

		public void Redo()
		{
			session.Image.Layers.Insert(index, layer);
		}
	}
}
