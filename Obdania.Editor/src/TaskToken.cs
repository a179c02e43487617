/*
 * Keeps at most one ICancelable owner. Acquiring a new owner cancels the previous one, and the
 * cancel runs synchronously on the SynchronizationContext captured when the token was created, if
 * there was one.
 */
using System;
using System.Threading;

namespace Obdania
{
	public sealed class TaskToken
	{
		private readonly SynchronizationContext syncContext;
		private ICancelable owner;

		public TaskToken()
		{
			this.syncContext = SynchronizationContext.Current;
		}

		public void Acquire(ICancelable owner)
		{
			if (owner == null)
				throw new ArgumentNullException();

			Invalidate();
			this.owner = owner;
		}

		public void Invalidate()
		{
			if (owner != null)
			{
				// The owner is cleared before Cancel runs, so an Invalidate or Acquire made from
				// inside Cancel cannot cancel the same owner twice.
				ICancelable oldOwner = owner;
				owner = null;

				if (syncContext != null)
				{
					syncContext.Send(state => oldOwner.Cancel(), null);
				}
				else
				{
					oldOwner.Cancel();
				}
			}
		}
	}
}
