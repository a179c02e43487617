/*
 * Passes a bounding rectangle and a selection mode to the ellipse method of the session selection.
 * The command is always executable and shares the history name "Selection" with the rectangle
 * command.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class SelectEllipseCommand : UndoableSelectionCommand
    {
        private readonly Rectangle rect;
        private readonly SelectionMode mode;

        public SelectEllipseCommand(Rectangle rect, SelectionMode mode)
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
            session.Selection.SelectEllipse(rect, mode);
        }
    }
}
