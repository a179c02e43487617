/*
 * Selects the whole image by selecting its bounds in the default mode, as an undoable selection
 * command that is always available.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class SelectAllCommand : UndoableSelectionCommand
    {
        public override string Name
        {
            get { return "Select All"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override void ExecuteInternal(Session session)
        {
            session.Selection.SelectRectangle(session.Image.Bounds, SelectionMode.Default);
        }
    }
}
