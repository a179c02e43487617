/*
 * Puts a clone of the selected contents of a composite active layer on the clipboard, leaving the
 * image and the undo history as they are.
 */
namespace Obdania.Editor.Commands
{
    public sealed class CopyCommand : NewCommand
    {
        private readonly IClipboard clipboard;

        public CopyCommand(IClipboard clipboard)
        {
            this.clipboard = clipboard;
        }

        public override string Name
        {
            get { return "Copy"; }
        }

        internal override bool CanExecute(Session session)
        {
            // Both a selection and a composite active layer are needed, the same rule as Cut.
            return session.HasSelection && session.IsActiveLayerComposite;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            // The image is not changed, so there is nothing to undo.
            clipboard.SetContents(session.CloneSelectedContents());
            return null;
        }
    }
}
