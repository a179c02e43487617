/*
 * Pastes a given layer into a session as a new layer: Execute renames it and returns the session's
 * undoable insert, and CanExecute lets it run at any time.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class PasteCommand : NewCommand
    {
        private readonly Layer layer;

        public PasteCommand(Layer layer)
        {
            this.layer = layer;
        }

        public override string Name
        {
            get { return "Paste"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        /// <summary>
        /// The pasted layer goes above the active one and becomes active.
        /// </summary>
        internal override IUndoableOperation Execute(Session session)
        {
            // Every paste gets this name, whatever the layer was called before.
            layer.Name = "Pasted Layer";
            return session.InsertLayer(this, layer);
        }
    }
}
