namespace Obdania.Editor.Commands
{
    public sealed class AddLayerViaCutCommand : NewCommand
    {
        public override string Name
        {
            get { return "Add Layer via Cut"; }
        }

        internal override bool CanExecute(Session session)
        {
            return session.HasSelection && session.IsActiveLayerComposite;
        }

        /// <summary>
        /// The selected pixels are copied first, then cleared from the active layer, and the copy
        /// goes above it as a new layer.
        /// </summary>
        internal override IUndoableOperation Execute(Session session)
        {
            var layer = session.CloneSelectedContents();
            IUndoableOperation clear = UndoableLayerOperation.Change(Name, session.ActiveLayer, active => active.Clear(session.Selection));
            return new CompositeOperation(Name, clear, session.InsertLayer(this, layer));
        }
    }
}
