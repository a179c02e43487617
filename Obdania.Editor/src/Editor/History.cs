using System;
using System.Collections.Generic;
using Obdania.Threading;

namespace Obdania.Editor
{
	/// <summary>
	/// Keeps at most size operations to undo, dropping the oldest. Undo and Redo run on the task
	/// queue after the work queued before them; HistoryChanged is raised on the creating thread.
	/// </summary>
	public sealed class History : SynchronizationBase, IHistory
	{
		private readonly int size;
		private readonly TaskToken taskToken;
		private readonly List<IUndoableOperation> undoList = new List<IUndoableOperation>();
		private readonly List<IUndoableOperation> redoList = new List<IUndoableOperation>();

		public History(int size, TaskToken taskToken)
		{
			this.size = size;
			this.taskToken = taskToken;
		}

		public event EventHandler HistoryChanged;

		public bool CanUndo
		{
			get { return UndoCommandName != null; }
		}

		public bool CanRedo
		{
			get { return RedoCommandName != null; }
		}

		public string UndoCommandName
		{
			get { return LastName(undoList); }
		}

		public string RedoCommandName
		{
			get { return LastName(redoList); }
		}

		internal void Add(IUndoableOperation operation)
		{
			lock (undoList)
			{
				redoList.Clear();
				// An operation that the last one absorbs is undone with it as one step.
				var last = undoList.Count > 0 ? undoList[undoList.Count - 1] as ICombinableOperation : null;
				var next = operation as ICombinableOperation;
				if (last == null || next == null || !last.Combine(next))
					undoList.Add(operation);
				if (undoList.Count > size)
					undoList.RemoveAt(0);
			}
			RaiseHistoryChanged();
		}

		public void Undo()
		{
			Move(undoList, redoList, operation => operation.Undo());
		}

		public void Redo()
		{
			Move(redoList, undoList, operation => operation.Redo());
		}

		private void Move(List<IUndoableOperation> from, List<IUndoableOperation> to, Action<IUndoableOperation> action)
		{
			// As ImageEditor does for commands: pending preview work is invalidated first.
			taskToken.Invalidate();
			TaskQueue.Instance.AddLongRunning(() =>
			{
				IUndoableOperation operation;
				lock (undoList)
				{
					if (from.Count == 0)
						return;
					operation = from[from.Count - 1];
					from.RemoveAt(from.Count - 1);
				}
				action(operation);
				lock (undoList)
					to.Add(operation);
				RaiseHistoryChanged();
			});
		}

		private string LastName(List<IUndoableOperation> list)
		{
			lock (undoList)
				return list.Count > 0 ? list[list.Count - 1].Name : null;
		}

		private void RaiseHistoryChanged()
		{
			EventHandler handler = HistoryChanged;
			if (handler != null)
				Marshal(handler, EventArgs.Empty);
		}
	}
}
