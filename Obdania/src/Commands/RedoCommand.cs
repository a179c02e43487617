/*
 * Menu command that redoes the last undone editor change. Its label names the command that would
 * be redone.
 */
namespace Obdania.Commands
{
    sealed class RedoCommand : ICommand
    {
        public string GetDisplayName(ImageEditorModel model)
        {
            // The null check must come first: the other two branches call CanExecute, which reads
            // model.Editor and would throw on null.
            if (model == null)
            {
                return "Redo";
            }
            else if (!CanExecute(model))
            {
                return "Can't Redo";
            }
            else
            {
                // For example, a redo command name of "Crop" gives the label "Redo Crop".
                return "Redo " + model.Editor.History.RedoCommandName;
            }
        }

        public bool CanExecute(ImageEditorModel model)
        {
            return model.Editor.History.CanRedo;
        }

        public void Execute(ImageEditorModel model)
        {
            model.Editor.History.Redo();
        }
    }
}
