/*
 * Inverts the session selection against the full image bounds. The command is always executable,
 * because no selection or image state is checked first.
 */
namespace Obdania.Editor.Commands
{
    public sealed class InvertSelectionCommand : UndoableSelectionCommand
    {
        public override string Name
        {
            get { return "Invert Selection"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override void ExecuteInternal(Session session)
        {
            session.Selection.InvertSelection(session.Image.Bounds);
        }
    }
}
