/*
 * Provides snapshot-based undo for single-layer edits, plus a brush command that grows a composite
 * layer to fit a painted canvas before rendering the canvas onto it. Execute stores a memento, and
 * each undo or redo then exchanges the stored and current layer states.
 */
using System;
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public abstract class LayerMementoCommand : Command
    {
        private readonly Layer layer;
        private LayerMemento memento;

        protected LayerMementoCommand(Layer layer)
        {
            this.layer = layer;
            this.memento = null;
        }

        protected Layer Layer
        {
            get { return layer; }
        }

        public override void Execute()
        {
            this.memento = layer.CreateMemento();
        }

        public override void Undo()
        {
            // Undo throws if it is reached before Execute has stored a snapshot.
            if (memento == null)
                throw new InvalidOperationException();

            LayerMemento oldMemento = memento;
            this.memento = layer.CreateMemento();
            layer.Restore(oldMemento);
        }

        public override void Redo()
        {
            this.Undo();
        }
    }

    public sealed class BrushCommand : LayerMementoCommand
    {
        private readonly Layer canvas;

        public BrushCommand(CompositeLayer target, Layer canvas) : base(target)
        {
            this.canvas = canvas;
        }

        public override string Name
        {
            get { return "Brush"; }
        }

        public override void Execute()
        {
            base.Execute();
            CompositeLayer layer = (CompositeLayer)base.Layer;
            // The target is enlarged to the union of both bounds only when the canvas extends past
            // it. The memento taken above predates both the growth and the render.
            if (!layer.Bounds.Contains(canvas.Bounds))
                layer.Crop(layer.Bounds.Union(canvas.Bounds));
            canvas.Render(layer);
        }
    }

}
