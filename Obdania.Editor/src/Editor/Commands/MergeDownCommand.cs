using Obdania.Core;

namespace Obdania.Editor.Commands
{
    public sealed class MergeDownCommand : NewCommand
    {
        public override string Name
        {
            get { return "Merge Down"; }
        }

        internal override bool CanExecute(Session session)
        {
            return session.ActiveLayerIndex > 0 && session.Image.Layers[session.ActiveLayerIndex - 1] is CompositeLayer;
        }

        /// <summary>
        /// The active layer is drawn onto the one below, with its opacity and visibility, and then
        /// deleted. The layer below grows to hold it, as BrushCommand grows its target.
        /// </summary>
        internal override IUndoableOperation Execute(Session session)
        {
            Layer active = session.ActiveLayer;
            CompositeLayer below = (CompositeLayer)session.Image.Layers[session.ActiveLayerIndex - 1];
            IUndoableOperation merge = UndoableLayerOperation.Change(Name, below, _ =>
            {
                if (!below.Bounds.Contains(active.Bounds))
                    below.Crop(below.Bounds.Union(active.Bounds));
                active.Render(below);
            });
            return new CompositeOperation(Name, merge, new DeleteActiveLayerCommand().Execute(session));
        }
    }
}
