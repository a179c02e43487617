/*
 * Moves the selected contents of a composite active layer to the clipboard and clears them from
 * the layer as one undoable change.
 */
namespace Obdania.Editor.Commands
{
    public sealed class CutCommand : NewCommand
    {
        private readonly IClipboard clipboard;

        public CutCommand(IClipboard clipboard)
        {
            this.clipboard = clipboard;
        }

        public override string Name
        {
            get { return "Cut"; }
        }

        internal override bool CanExecute(Session session)
        {
            return session.HasSelection && session.IsActiveLayerComposite;
        }

        internal override IUndoableOperation Execute(Session session)
        {
            // Only the clearing of the layer is undone; the clipboard keeps what was cut.
            clipboard.SetContents(session.CloneSelectedContents());
            // The clone is taken on the line above, before this clearing operation is built, so
            // the clipboard gets the pixels as they were.
            return UndoableLayerOperation.Change(Name, session.ActiveLayer, layer => layer.Clear(session.Selection));
        }
    }
}
