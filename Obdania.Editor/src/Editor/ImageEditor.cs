/*
 * Runs editor commands on a task queue and records the reversible ones in a history of bounded
 * size. Both Execute overloads first invalidate the shared task token and then queue the work as a
 * long-running task; only CanExecute runs on the calling thread.
 */
using Obdania.Editor.Commands;
using Obdania.Editor.Painting;
using Obdania.Core;
using Obdania.Threading;

namespace Obdania.Editor
{
    public sealed class ImageEditor
    {
        private readonly Session session;
        private readonly History history;
        private readonly TaskQueue taskQueue;
        private readonly TaskToken taskToken;

        public ImageEditor(Session session, TaskQueue taskQueue, TaskToken taskToken, int historySize)
        {
            this.session = session;
            this.taskQueue = taskQueue;
            this.taskToken = taskToken;
            this.history = new History(historySize, taskToken);
        }

        public History History
        {
            get { return history; }
        }

        public void Execute(Command command)
        {
            // Invalidation happens on the caller's thread before the work is queued. The history
            // was built with this same token.
            taskToken.Invalidate();

            taskQueue.AddLongRunning(() =>
            {
                command.Execute();

                if (command.IsReversible)
                    history.Add(command);
            });
        }

        public bool CanExecute(NewCommand command)
        {
            return command.CanExecute(session);
        }

        public void Execute(NewCommand command)
        {
            taskToken.Invalidate();

            taskQueue.AddLongRunning(() =>
            {
                IUndoableOperation operation = command.Execute(session);
                // A command that returns null adds no history entry.
                if (operation != null)
                    history.Add(operation);
            });
        }
    }
}
