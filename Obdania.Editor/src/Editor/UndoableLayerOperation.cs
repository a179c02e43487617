using System;
using Obdania.Core;

namespace Obdania.Editor
{
	/// <summary>
	/// Captures the layer state at construction, so create it before the layer is changed.
	/// </summary>
	internal sealed class UndoableLayerOperation : IUndoableOperation
	{
		private readonly string name;
		private readonly Layer layer;
		private readonly LayerMemento oldMemento;
		private LayerMemento newMemento;

		internal UndoableLayerOperation(string name, Layer layer)
		{
			this.name = name;
			this.layer = layer;
			this.oldMemento = layer.CreateMemento();
		}

		/// <summary>
		/// Makes the change to the layer and returns the operation that undoes it.
		/// </summary>
		internal static IUndoableOperation Change(string name, Layer layer, Action<Layer> change)
		{
			var operation = new UndoableLayerOperation(name, layer);
			change(layer);
			return operation;
		}

		#region IUndoableOperation Members

		public string Name 
		{
			get { return this.name; }
		}

		public void Undo()
		{
			// The first undo snapshots the changed state so redo can restore it; redo before any
			// undo does nothing.
			if (this.newMemento == null)
			{
				// Get the current state of the layer
				this.newMemento = this.layer.CreateMemento();
			}

			this.layer.Restore(this.oldMemento);
		}

		public void Redo()
		{
			if (this.newMemento != null)
			{
				this.layer.Restore(this.newMemento);
			}
		}

		#endregion
	}
}
