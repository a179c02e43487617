namespace Obdania.Editor
{
	/// <summary>
	/// Steps that were done in order and are undone as one, in reverse order.
	/// </summary>
	internal sealed class CompositeOperation : IUndoableOperation
	{
		private readonly string name;
		private readonly IUndoableOperation[] operations;

		internal CompositeOperation(string name, params IUndoableOperation[] operations)
		{
			this.name = name;
			this.operations = operations;
		}

		public string Name
		{
			get { return name; }
		}

		public void Undo()
		{
			for (int i = operations.Length - 1; i >= 0; i--)
				operations[i].Undo();
		}

		public void Redo()
		{
			foreach (IUndoableOperation operation in operations)
				operation.Redo();
		}
	}
}
