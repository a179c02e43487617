/*
 * Applies a composite filter to a composite layer within a selection, saving a snapshot of the
 * layer first so undo and redo can swap back to the prior pixels.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class CompositeFilterCommand : LayerMementoCommand
    {
        private readonly string name;
        private readonly CompositeFilter filter;
        private readonly Selection selection;

        public CompositeFilterCommand(string name, CompositeFilter filter, CompositeLayer layer, Selection selection) : base(layer)
        {
            this.name = name;
            this.filter = filter;
            this.selection = selection;
        }

        public override string Name
        {
            get { return name; }
        }

        public override void Execute()
        {
            // The snapshot must be taken before the filter runs. The cast below holds because the
            // constructor only accepts a CompositeLayer.
            base.Execute();
            ((CompositeLayer)base.Layer).Apply(filter, selection);
        }
    }
}
