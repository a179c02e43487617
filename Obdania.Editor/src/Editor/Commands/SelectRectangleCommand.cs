/*
 * Passes a rectangle and a selection mode to the rectangle method of the session selection.
 * Because its name matches the ellipse command, history entries for both read "Selection".
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class SelectRectangleCommand : UndoableSelectionCommand
    {
        private readonly Rectangle rect;
        private readonly SelectionMode mode;

        public SelectRectangleCommand(Rectangle rect, SelectionMode mode)
        {
            this.rect = rect;
            this.mode = mode;
        }

        public override string Name
        {
            get { return "Selection"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        internal override void ExecuteInternal(Session session)
        {
            session.Selection.SelectRectangle(rect, mode);
        }
    }
}
