using Obdania.Core;

namespace Obdania.Editor.Commands
{
    /// <summary>
    /// A selection change that the history can undo; subclasses change the selection in
    /// ExecuteInternal. The session reports each change as its Selection property.
    /// </summary>
    public abstract class UndoableSelectionCommand : NewCommand
    {
        internal abstract void ExecuteInternal(Session session);

        internal override IUndoableOperation Execute(Session session)
        {
            MaskSelection selection = session.Selection;
            IUndoableOperation operation = new MementoOperation<MaskSelectionMemento>(Name, selection.CreateMemento, memento =>
            {
                selection.Restore(memento);
                session.RaisePropertyChanged("Selection");
            });
            ExecuteInternal(session);
            session.RaisePropertyChanged("Selection");
            return operation;
        }
    }
}
