/*
 * Holds the single shared instance of each menu-level command. Cut and Copy share one clipboard
 * object, which must be bound to the UI thread through InitClipboard before either of them runs.
 * Commands are stateless toward documents and receive the current model on each call, so one
 * instance serves every open image.
 */
namespace Obdania.Commands
{
    public static class EditorCommands
    {
        /// <summary>
        /// Declared before Cut and Copy on purpose: static initializers run in textual order, so
        /// moving this field below them would hand those commands a null clipboard.
        /// </summary>
        private static readonly Clipboard clipboard = new Clipboard();

        /// <summary>
        /// Call on the UI thread at startup, before any Cut or Copy executes, because the clipboard
        /// captures the current synchronization context there.
        /// </summary>
        public static void InitClipboard()
        {
            clipboard.Init();
        }

        public static readonly ICommand Undo = new UndoCommand();
        public static readonly ICommand Redo = new RedoCommand();
        public static readonly ICommand Cut = new DelegateEditorCommand(new Obdania.Editor.Commands.CutCommand(clipboard));
        public static readonly ICommand Copy = new DelegateEditorCommand(new Obdania.Editor.Commands.CopyCommand(clipboard));
        public static readonly ICommand Paste = new PasteCommand();
        public static readonly ICommand Delete = new DelegateEditorCommand(new Obdania.Editor.Commands.DeleteCommand());
        public static readonly ICommand ResizeImage = new ResizeImageCommand();
        public static readonly ICommand SelectAll = new DelegateEditorCommand(new Obdania.Editor.Commands.SelectAllCommand());
        public static readonly ICommand DeselectAll = new DelegateEditorCommand(new Obdania.Editor.Commands.DeselectAllCommand());
        public static readonly ICommand InvertSelection = new DelegateEditorCommand(new Obdania.Editor.Commands.InvertSelectionCommand());
        public static readonly ICommand NewLayer = new DelegateEditorCommand(new Obdania.Editor.Commands.AddLayerCommand());
        public static readonly ICommand DeleteActiveLayer = new DelegateEditorCommand(new Obdania.Editor.Commands.DeleteActiveLayerCommand());
        public static readonly ICommand NewLayerViaCut = new DelegateEditorCommand(new Obdania.Editor.Commands.AddLayerViaCutCommand());
        public static readonly ICommand NewLayerViaCopy = new DelegateEditorCommand(new Obdania.Editor.Commands.AddLayerViaCopyCommand());
        public static readonly ICommand DuplicateActiveLayer = new DelegateEditorCommand(new Obdania.Editor.Commands.DuplicateActiveLayerCommand());
        public static readonly ICommand MergeDown = new DelegateEditorCommand(new Obdania.Editor.Commands.MergeDownCommand());
    }
}
