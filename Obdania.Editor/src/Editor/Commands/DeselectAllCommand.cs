/*
 * Removes the selection as an undoable selection command, allowed only while something is
 * selected.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class DeselectAllCommand : UndoableSelectionCommand
    {
        public override string Name
        {
            get { return "Deselect All"; }
        }

        internal override bool CanExecute(Session session)
        {
            // Offered only while a selection exists, so Deselect All is unavailable with nothing
            // selected.
            return session.HasSelection;
        }

        /// <summary>
        /// Selecting the empty rectangle leaves an empty selection.
        /// </summary>
        internal override void ExecuteInternal(Session session)
        {
            session.Selection.SelectRectangle(Rectangle.Empty, SelectionMode.Default);
        }
    }
}
