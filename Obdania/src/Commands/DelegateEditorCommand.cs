/*
 * Adapts an editor command to the application's ICommand, so menus can drive it through the
 * model's editor.
 */
namespace Obdania.Commands
{
    public sealed class DelegateEditorCommand : ICommand
    {
        private readonly Obdania.Editor.NewCommand command;

        public DelegateEditorCommand(Obdania.Editor.NewCommand command)
        {
            this.command = command;
        }

        /// <summary>
        /// The name comes from the wrapped command and does not depend on the model.
        /// </summary>
        public string GetDisplayName(ImageEditorModel model)
        {
            return command.Name;
        }

        public bool CanExecute(ImageEditorModel model)
        {
            return model.Editor.CanExecute(command);
        }

        public void Execute(ImageEditorModel model)
        {
            model.Editor.Execute(command);
        }
    }
}
