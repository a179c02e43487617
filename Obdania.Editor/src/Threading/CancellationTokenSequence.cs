/*
 * Hands out cancellation tokens where each new token cancels and disposes the source of the
 * previous one, so only the latest token stays live.
 */
using System;
using System.Threading;

namespace Obdania.Threading
{
	public class CancellationTokenSequence : IDisposable
	{
		private CancellationTokenSource cts;

		public CancellationToken NextToken()
		{
			Cancel();
			this.cts = new CancellationTokenSource();
			return cts.Token;
		}

		public void Cancel()
		{
			if (cts != null)
			{
				cts.Cancel();
				cts.Dispose();
				cts = null;
			}
		}

		public void Dispose()
		{
			Cancel();
		}
	}
}
