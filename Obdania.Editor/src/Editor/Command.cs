namespace Obdania.Editor
{
	/// <summary>
	/// A command that changes its targets when executed; the history keeps it to undo and redo.
	/// </summary>
	public abstract class Command : IUndoableOperation
	{
		public abstract string Name { get; }

		public virtual bool IsReversible
		{
			get { return true; }
		}

		public abstract void Execute();
		public abstract void Undo();
		public abstract void Redo();
	}
}
