/*
 * Menu command that undoes the last editor change. Its label names the command that would be
 * undone.
 */
namespace Obdania.Commands
{
    sealed class UndoCommand : ICommand
    {
        public string GetDisplayName(ImageEditorModel model)
        {
            // A null model gets the plain label, and this check must precede CanExecute, which
            // dereferences the model.
            if ( model == null )
            {
                return "Undo";
            }
            else if ( !CanExecute( model ) )
            {
                return "Can't Undo";
            }
            else
            {
                // For example, an undo command name of "Delete" gives the label "Undo Delete".
                return "Undo " + model.Editor.History.UndoCommandName;
            }
        }

        public bool CanExecute(ImageEditorModel model)
        {
            return model.Editor.History.CanUndo;
        }

        public void Execute(ImageEditorModel model)
        {
            model.Editor.History.Undo();
        }
    }
}
