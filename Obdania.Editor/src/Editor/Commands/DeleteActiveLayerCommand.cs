/*
 * Removes the session's active layer as an undoable operation. The operation remembers the layer
 * and its index, so undo puts it back in the same slot.
 */
using System.Collections.Generic;
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class DeleteActiveLayerCommand : NewCommand
    {
        private static readonly string _Name = "Delete Layer";

        public override string Name
        {
            get { return _Name; }
        }

        internal override bool CanExecute(Session session)
        {
            // Because at least two layers are required, this command can never leave the image
            // with no layers.
            return session.Image.Layers.Count > 1;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            IUndoableOperation operation = new DeleteLayerOperation(session);
            // Redo performs the actual removal, so executing and redoing share one code path.
            operation.Redo();
            return operation;
        }

        private class DeleteLayerOperation : IUndoableOperation
        {
            private readonly Session session;
            private readonly int index;
            private readonly Layer deletedLayer;

            internal DeleteLayerOperation(Session session)
            {
                this.session = session;
                // The index and layer are captured at construction, before the removal, so later
                // changes to the active layer do not affect undo.
                this.index = session.ActiveLayerIndex;
                this.deletedLayer = session.ActiveLayer;
            }

            public string Name
            {
                get { return DeleteActiveLayerCommand._Name; }
            }

            public void Undo()
            {
                session.Image.Layers.Insert(index, deletedLayer);
            }

            public void Redo()
            {
                session.Image.Layers.Remove(deletedLayer);
            }
        }
    }
}
