/*
 * Adds a fresh composite layer through the session and returns the session's undoable operation,
 * so the editor can record it in history.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class AddLayerCommand : NewCommand
    {
        public override string Name
        {
            get { return "Add Layer"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            var layer = new CompositeLayer();
            // The name comes from the layer count: with two layers present, the new one becomes
            // "Layer 3".
            layer.Name = "Layer " + (session.Image.Layers.Count + 1);
            return session.InsertLayer(this, layer);
        }
    }
}
