using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class MoveCommand : NewCommand
    {
        private readonly Point location;

        public MoveCommand(Point location)
        {
            this.location = location;
        }

        public override string Name
        {
            get { return "Move"; }
        }

        internal override bool CanExecute(Session session)
        {
            return true;
        }

        /// <summary>
        /// Moves the active layer so that its top-left corner lands on the location.
        /// </summary>
        internal override IUndoableOperation Execute(Session session)
        {
            return UndoableLayerOperation.Change(Name, session.ActiveLayer, layer => layer.MoveTo(location));
        }
    }
}
