/*
 * Runs queued actions one at a time on a single background consumer, through a process-wide
 * instance. Any thread can add delegates. The consumer takes them in order until Dispose stops
 * adding and the queue drains. Long-running work sets the shared static Status to Busy and then
 * back to Idle, and each change raises StatusChanged with the singleton as sender.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Obdania.Threading
{
	public class TaskQueue : IDisposable
	{
		private readonly BlockingCollection<Action> queue;
		private static readonly TaskQueue instance;
		private static TaskQueueStatus status;

		private TaskQueue()
		{
			this.queue = new BlockingCollection<Action>();
			// Because there is only one consumer task, actions run one after another in the order
			// they were added.
			Task.Factory.StartNew(Consumer);
		}

		private void Consumer()
		{
			while (true)
			{
				// TryTake blocks while the queue is empty, and returns false once Dispose has
				// completed adding and the queue is drained; the consumer then disposes the queue.
				Action action;
				if (!this.queue.TryTake(out action, Timeout.Infinite))
					break;
				this.Process(action);
			}
			this.queue.Dispose();
		}

		private void Process(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				// A failing action is only written to the console, and the loop goes on, so later
				// actions still run.
				Console.WriteLine(e);
			}
		}

		public void Add(Action action)
		{
			this.queue.Add(action);
		}

		public void Add(Action action, CancellationToken token)
		{
			// The token is checked when the action leaves the queue, not when it is added.
			// Cancelling therefore skips queued work but does not stop an action that is already
			// running.
			this.queue.Add(() =>
			{
				if (token.IsCancellationRequested)
					return;

				action();
			});
		}

		public void AddLongRunning(Action action)
		{
			Add(() =>
			{
				// StatusChanged is raised on the consumer thread. The finally block resets the
				// status to Idle even if the action throws.
				Status = TaskQueueStatus.Busy;
				try
				{
					action();
				}
				finally
				{
					Status = TaskQueueStatus.Idle;
				}
			});
		}

		public void Dispose()
		{
			// Disposed by the consumer once it has stopped waiting on the queue.
			this.queue.CompleteAdding();
		}

		#region Global singleton

		static TaskQueue()
		{
			instance = new TaskQueue();
			status = TaskQueueStatus.Idle;
		}

		public static TaskQueueStatus Status
		{
			get { return status; }
			// The event is raised on every set, even when the value does not change.
			set
			{
				status = value;
				FireStatusChanged();
			}
		}

		public static event EventHandler<TaskQueueStatusChangedArgs> StatusChanged;

		private static void FireStatusChanged()
		{
			var statusChanged = StatusChanged;
			if (statusChanged != null)
			{
				statusChanged(instance, new TaskQueueStatusChangedArgs(status));
			}
		}

		public static TaskQueue Instance
		{
			get { return instance; }
		}

		public static void Enqueue(Action action)
		{
			instance.Add(action);
		}

		#endregion
	}

	public class TaskQueueStatusChangedArgs : EventArgs
	{
		private readonly TaskQueueStatus status;

		public TaskQueueStatusChangedArgs(TaskQueueStatus status)
		{
			this.status = status;
		}

		public TaskQueueStatus Status
		{
			get { return status; }
		}
	}
}
