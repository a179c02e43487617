/*
 * Serves as the base for undoable edits of a mask selection: Execute stores a memento, and each
 * undo or redo exchanges it with the current selection state.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public abstract class SelectionMementoCommand : Command
    {
        private readonly MaskSelection selection;
        private MaskSelectionMemento memento;

        protected SelectionMementoCommand(MaskSelection selection)
        {
            this.selection = selection;
            this.memento = null;
        }

        protected MaskSelection Selection
        {
            get { return selection; }
        }

        public override void Execute()
        {
            this.memento = selection.CreateMemento();
        }

        public override void Undo()
        {
            // No snapshot exists until Execute runs, so an early Undo throws.
            if (memento == null)
                throw new InvalidOperationException();

            MaskSelectionMemento oldMemento = memento;
            // Capturing the current state first makes Undo a swap, which lets Redo reuse it.
            this.memento = selection.CreateMemento();
            selection.Restore(oldMemento);
        }

        public override void Redo()
        {
            this.Undo();
        }
    }
}
