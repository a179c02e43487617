using System;
using System.Threading;

namespace Obdania.Threading
{
	/// <summary>
	/// Raises events on the SynchronizationContext of the thread that created the object, or at
	/// once when that thread had none.
	/// </summary>
	public abstract class SynchronizationBase
	{
		private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

		protected void Marshal(EventHandler handler, EventArgs e)
		{
			Post(() => handler(this, e));
		}

		protected void Marshal<T>(EventHandler<T> handler, T e)
		{
			Post(() => handler(this, e));
		}

		private void Post(Action action)
		{
			// Post, not Send, so a worker thread never waits on a busy UI thread.
			if (syncContext == null)
				action();
			else
				syncContext.Post(state => action(), null);
		}
	}
}
