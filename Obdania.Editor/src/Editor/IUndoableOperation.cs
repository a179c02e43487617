/*
 * A named step that can be undone and then redone.
 */
namespace Obdania.Editor
{
	internal interface IUndoableOperation
	{
		string Name { get; }

		void Undo();
		void Redo();
	}
}
