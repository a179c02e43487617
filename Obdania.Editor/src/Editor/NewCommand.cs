namespace Obdania.Editor
{
	/// <summary>
	/// A command run against a session. Execute returns the operation that undoes it, or null when
	/// there is nothing to undo.
	/// </summary>
	public abstract class NewCommand
	{
		public abstract string Name { get; }

		internal abstract bool CanExecute(Session session);

		internal abstract IUndoableOperation Execute(Session session);
	}
}
