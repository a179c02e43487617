/*
 * Exposes the image's layers and active layer to the UI and turns layer edits into commands run by
 * the editor. Each edit is wrapped in a private ServiceCommand around a delegate, so ChangeLayer
 * and ReorderLayer share one path into editor.Execute. Image content changes rebuild all
 * thumbnails on the changing thread and hand them to the cache on the service's thread, then raise
 * LayersChanged. Session property changes are passed on by name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Obdania.Core;
using Obdania.Editor.Commands;

namespace Obdania.Editor.Services
{
    /// <summary>
    /// The layer list and its edits. Every edit runs through the editor, so it is queued after the
    /// work before it and can be undone. Thumbnails are remade whenever the image changes.
    /// </summary>
    public sealed class LayerService : EditorServiceBase
    {
        private const int ThumbnailSize = 48;

        private readonly Session session;
        private readonly ImageEditor editor;
        private readonly IThumbnailCache thumbnailCache;

        public LayerService(Session session, ImageEditor editor, IThumbnailCache thumbnailCache)
        {
            this.session = session;
            this.editor = editor;
            this.thumbnailCache = thumbnailCache;
            session.PropertyChanged += OnSessionPropertyChanged;
            session.Image.ContentChanged += OnImageContentChanged;
            // Builds the first thumbnails at once, so the cache is filled before any image change;
            // the handler ignores its sender and arguments, so nulls are fine.
            OnImageContentChanged(null, null);
        }

        public override void Dispose()
        {
            // Both subscriptions hold a reference to this service, so they are removed before the
            // base disposal.
            session.PropertyChanged -= OnSessionPropertyChanged;
            session.Image.ContentChanged -= OnImageContentChanged;
            base.Dispose();
        }

        public event EventHandler LayersChanged;

        private void OnSessionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MarshalRaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Thumbnails are made on the thread that changed the image; the cache gets them, and
        /// LayersChanged is raised, on the service's own thread.
        /// </summary>
        private void OnImageContentChanged(object sender, ContentChangedEventArgs e)
        {
            var factory = new ThumbnailFactory(session.Image.Bounds, ThumbnailSize);
            // Keyed by layer object, so each layer may appear only once in the list; ToDictionary
            // throws on a duplicate key.
            var thumbnails = session.Image.Layers.ToDictionary(layer => layer, layer => (CompositeLayer)factory.CreateThumbnail(layer));
            Marshal((EventHandler)delegate
            {
                // Cleared before refilling, so thumbnails of layers that are gone leave the cache.
                thumbnailCache.Clear();
                foreach (var pair in thumbnails)
                    thumbnailCache.CacheThumbnail(pair.Key, pair.Value);
                EventHandler handler = LayersChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }, EventArgs.Empty);
        }

        public IList Layers
        {
            get { return session.Image.Layers; }
        }

        public int ActiveLayerIndex
        {
            get { return session.ActiveLayerIndex; }
        }

        public string ActiveLayerName
        {
            get { return session.ActiveLayer.Name; }
        }

        /// <summary>
        /// The move tool moves the whole active layer.
        /// </summary>
        public Rectangle MoveBounds
        {
            get { return session.ActiveLayer.Bounds; }
        }

        public void RenameLayer(string name)
        {
            // The active layer is captured now, not when the queued command runs, so a later
            // change of active layer does not redirect the rename.
            ChangeLayer("Rename Layer", session.ActiveLayer, layer => layer.Name = name);
        }

        public void SetActiveLayer(int index)
        {
            // Set at once, not queued: commands capture the active layer when they are made.
            session.ActiveLayerIndex = index;
        }

        public void ToggleVisibility(int index)
        {
            // The new visibility is worked out when the command runs, so two queued toggles leave
            // the layer as it was.
            ChangeLayer("Layer Visibility", session.Image.Layers[index], layer => layer.Visible = !layer.Visible);
        }

        /// <summary>
        /// The layer is taken out and put back at toIndex, where it is the active layer.
        /// </summary>
        public void ReorderLayer(int fromIndex, int toIndex)
        {
            // Moving a layer onto its own index queues nothing and adds no undo step.
            if (fromIndex == toIndex)
                return;

            const string name = "Reorder Layer";
            Execute(name, s =>
            {
                s.ActiveLayerIndex = fromIndex;
                Layer layer = s.ActiveLayer;
                IUndoableOperation removal = new DeleteActiveLayerCommand().Execute(s);
                // toIndex counts in the list without the moved layer: with A, B, C, moving from 0
                // to 2 removes A to leave B, C, and inserting at 2 gives B, C, A.
                s.Image.Layers.Insert(toIndex, layer);
                // The removal's undo operation and an AddLayerOperation for the insertion are
                // combined under the one name.
                return new CompositeOperation(name, removal, new AddLayerOperation(name, s, layer, toIndex));
            });
        }

        public object CreateLayerPropertiesParameterObject()
        {
            // Opacity is kept as a fraction and shown as a rounded percent; Math.Round rounds
            // halves to even, so 0.125 becomes 12 and 0.456 becomes 46.
            return new LayerProperties { Opacity = (int)Math.Round(session.ActiveLayer.Opacity * 100) };
        }

        public void UpdateLayerProperties(object parameterObject)
        {
            // Dividing by 100.0 keeps the fraction: 46 becomes 0.46, where integer division would
            // give 0. The cast throws if the object is not a LayerProperties.
            double opacity = ((LayerProperties)parameterObject).Opacity / 100.0;
            ChangeLayer("Layer Properties", session.ActiveLayer, layer => layer.Opacity = opacity);
        }

        public LayerPreviewCommand CreateLayerPropertiesPreviewCommand(object parameterObject)
        {
            return new PropertiesPreviewCommand(((LayerProperties)parameterObject).Opacity / 100.0);
        }

        private void ChangeLayer(string name, Layer layer, Action<Layer> change)
        {
            // The delegate ignores the session it is given and changes the layer the caller chose.
            Execute(name, s => UndoableLayerOperation.Change(name, layer, change));
        }

        private void Execute(string name, Func<Session, IUndoableOperation> execute)
        {
            editor.Execute(new ServiceCommand(name, execute));
        }

        private sealed class ServiceCommand : NewCommand
        {
            private readonly string name;
            private readonly Func<Session, IUndoableOperation> execute;

            internal ServiceCommand(string name, Func<Session, IUndoableOperation> execute)
            {
                this.name = name;
                this.execute = execute;
            }

            public override string Name
            {
                get { return name; }
            }

            internal override bool CanExecute(Session session)
            {
                return true;
            }

            internal override IUndoableOperation Execute(Session session)
            {
                return execute(session);
            }
        }

        private sealed class PropertiesPreviewCommand : LayerPreviewCommand
        {
            private readonly double opacity;

            internal PropertiesPreviewCommand(double opacity)
            {
                this.opacity = opacity;
            }

            /// <summary>
            /// The opacity is set on the clone, so the layer passed in keeps its own; the selection
            /// plays no part.
            /// </summary>
            internal override Layer Apply(Layer layer, Selection selection)
            {
                Layer copy = layer.Clone();
                copy.Opacity = opacity;
                return copy;
            }
        }
    }

    /// <summary>
    /// The parameters that Layer Properties edits: the opacity in percent.
    /// </summary>
    public sealed class LayerProperties
    {
        [NumericParameter]
        public int Opacity { get; set; }
    }
}
