namespace Obdania.Commands
{
    /// <summary>
    /// Base interface for commands which define an action that may
    /// be executed by the user.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// The display name is worked out from the current model, so it can change with editor
        /// state.
        /// </summary>
        string GetDisplayName(ImageEditorModel model);

        bool CanExecute(ImageEditorModel model);
        void Execute(ImageEditorModel model);
    }
}
