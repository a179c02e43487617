using Obdania.Core;

namespace Obdania.Editor.Commands
{
    /// <summary>
    /// An image change that the history can undo by restoring a snapshot of the whole image, size
    /// included; subclasses change the image in ExecuteInternal.
    /// </summary>
    public abstract class UndoableImageCommand : NewCommand
    {
        internal abstract void ExecuteInternal(Session session);

        internal override IUndoableOperation Execute(Session session)
        {
            Image image = session.Image;
            IUndoableOperation operation = new MementoOperation<ImageMemento>(Name, image.CreateMemento, image.Restore);
            ExecuteInternal(session);
            return operation;
        }
    }
}
