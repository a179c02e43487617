/*
 * Makes a new layer from a clone of the selected contents, allowed only with a selection on a
 * composite active layer; the undo operation comes from the session's layer insertion.
 */
namespace Obdania.Editor.Commands
{
    public sealed class AddLayerViaCopyCommand : NewCommand
    {
        public override string Name
        {
            get { return "Add Layer via Copy"; }
        }

        internal override bool CanExecute(Session session)
        {
            return session.HasSelection && session.IsActiveLayerComposite;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            return session.InsertLayer(this, session.CloneSelectedContents());
        }
    }
}
