/*
 * Forwards preview-command set and clear requests to another target through the task queue, giving
 * each queued call the next token from a sequence this object owns. The wrapped target is never
 * called directly on the caller's thread.
 */
using System;
using Obdania.Threading;

namespace Obdania.Editor.Preview
{
    public sealed class AsyncPreviewCommandTarget : IDisposable, IPreviewCommandTarget
    {
        private readonly IPreviewCommandTarget source;
        private readonly TaskQueue taskQueue;
        private readonly CancellationTokenSequence cts;

        public AsyncPreviewCommandTarget(IPreviewCommandTarget source, TaskQueue taskQueue)
        {
            this.source = source;
            this.taskQueue = taskQueue;
            this.cts = new CancellationTokenSequence();
        }

        public void Dispose()
        {
            // Only the sequence is disposed here.
            cts.Dispose();
        }

        public void SetPreviewCommand(LayerPreviewCommand command)
        {
            taskQueue.Add(() => source.SetPreviewCommand(command), cts.NextToken());
        }

        public void ClearPreviewCommand()
        {
            taskQueue.Add(() => source.ClearPreviewCommand(), cts.NextToken());
        }
    }
}
