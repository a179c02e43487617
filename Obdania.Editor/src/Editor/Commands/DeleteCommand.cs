/*
 * Clears the selected pixels of the active layer through an undoable layer change.
 */
namespace Obdania.Editor.Commands
{
    public sealed class DeleteCommand : NewCommand
    {
        public override string Name
        {
            get { return "Delete"; }
        }

        internal override bool CanExecute(Session session)
        {
            // Unlike Cut and Copy, any kind of active layer qualifies; only a selection is
            // required.
            return session.HasSelection;
        }

        /// <summary>
        /// The selected pixels of the active layer become transparent.
        /// </summary>
        internal override IUndoableOperation Execute(Session session)
        {
            return UndoableLayerOperation.Change(Name, session.ActiveLayer, layer => layer.Clear(session.Selection));
        }
    }
}
