/*
 * Inserts a clone of the active layer as a new layer through the session, returning that
 * insertion's undo operation; the command is always available.
 */
namespace Obdania.Editor.Commands
{
    public sealed class DuplicateActiveLayerCommand : NewCommand
    {
        public override string Name
        {
            get { return "Duplicate Layer"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            return session.InsertLayer(this, session.CloneActiveLayer());
        }
    }
}
