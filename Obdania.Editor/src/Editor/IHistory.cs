/*
 * Undo and redo of an edit history, with availability flags, command names and a change event.
 */
using System;

namespace Obdania.Editor
{
	public interface IHistory
	{
		event EventHandler HistoryChanged;

		bool CanUndo { get; }
		bool CanRedo { get; }

		string UndoCommandName { get; }
		string RedoCommandName { get; }

		void Undo();
		void Redo();
	}
}
