/*
 * Applies a filter to one layer inside a selection after saving a layer snapshot, so the inherited
 * undo and redo can swap the pixels back.
 */
using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class FilterCommand : LayerMementoCommand
    {
        private readonly string name;
        private readonly Filter filter;
        private readonly Selection selection;

        public FilterCommand(string name, Filter filter, Layer layer, Selection selection) : base(layer)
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
            // The snapshot is taken first; reversing these two lines would save the already
            // filtered state.
            base.Execute();
            base.Layer.Apply(filter, selection);
        }
    }
}
