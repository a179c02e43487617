/*
 * Gives image-wide commands undo by snapshot: Execute saves a memento of the whole image before a
 * subclass edits it, and each later undo or redo swaps the saved and current states. Crop is the
 * subclass defined here.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public abstract class ImageMementoCommand : Command
    {
        private readonly Image image;
        private ImageMemento memento;

        protected ImageMementoCommand(Image image)
        {
            this.image = image;
            this.memento = null;
        }

        protected Image Image
        {
            get { return image; }
        }

        public override void Execute()
        {
            this.memento = image.CreateMemento();
        }

        public override void Undo()
        {
            // An Undo before any Execute has no snapshot to restore, so it throws.
            if (memento == null)
                throw new InvalidOperationException();

            ImageMemento oldMemento = memento;
            // Saving the current state before restoring makes each call a swap, which is why Redo
            // can simply call Undo.
            this.memento = image.CreateMemento();
            image.Restore(oldMemento);
        }

        public override void Redo()
        {
            this.Undo();
        }
    }

    public sealed class CropCommand : ImageMementoCommand
    {
        private readonly Rectangle rect;

        public CropCommand(Image image, Rectangle rect) : base(image)
        {
            this.rect = rect;
        }

        public override string Name
        {
            get { return "Crop"; }
        }

        public override void Execute()
        {
            base.Execute();
            base.Image.Crop(rect);
        }
    }
}
