/*
 * Forwards overlay set and clear requests to another overlay target by queuing them, each with a
 * new token taken from one shared sequence. The wrapped target is only called from inside queued
 * tasks.
 */
using System;
using Obdania.Core;
using Obdania.Threading;

namespace Obdania.Editor.Preview
{
    public sealed class AsyncOverlayTarget : IDisposable, IOverlayTarget
    {
        private readonly IOverlayTarget source;
        private readonly TaskQueue taskQueue;
        private readonly CancellationTokenSequence cts;

        public AsyncOverlayTarget(IOverlayTarget source, TaskQueue taskQueue)
        {
            this.source = source;
            this.taskQueue = taskQueue;
            this.cts = new CancellationTokenSequence();
        }

        public void Dispose()
        {
            // Disposes the token sequence only, not the wrapped target.
            cts.Dispose();
        }

        public void SetOverlay(Layer overlay)
        {
            taskQueue.Add(() => source.SetOverlay(overlay), cts.NextToken());
        }

        public void ClearOverlay()
        {
            taskQueue.Add(() => source.ClearOverlay(), cts.NextToken());
        }
    }
}
