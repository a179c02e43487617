using System;

namespace Obdania.Editor
{
	/// <summary>
	/// Snapshots its target at construction, so create it before the change. Undo and Redo swap
	/// the saved snapshot with the current state, so each call reverses the previous one.
	/// </summary>
	internal sealed class MementoOperation<T> : IUndoableOperation
	{
		private readonly string name;
		private readonly Func<T> createMemento;
		private readonly Action<T> restore;
		private T memento;

		internal MementoOperation(string name, Func<T> createMemento, Action<T> restore)
		{
			this.name = name;
			this.createMemento = createMemento;
			this.restore = restore;
			this.memento = createMemento();
		}

		public string Name
		{
			get { return name; }
		}

		public void Undo()
		{
			T oldMemento = memento;
			this.memento = createMemento();
			restore(oldMemento);
		}

		public void Redo()
		{
			this.Undo();
		}
	}
}
