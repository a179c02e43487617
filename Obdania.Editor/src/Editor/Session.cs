/*
 * Tracks one editing session over an image: which layer is active and a mask selection. The
 * session subscribes to the image's layer collection in its constructor, so an added layer becomes
 * active and a removal shifts the active index. Dispose must be called to detach that handler.
 * ActiveLayerIndex and ActiveLayer change notifications go out through PropertyChanged.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Obdania.Core;
using Obdania.Editor.Commands;

namespace Obdania.Editor {
    public sealed class Session : INotifyPropertyChanged, IDisposable {
        private readonly Image image;
        private int activeLayerIndex;
        private readonly MaskSelection selection;

        public Session(Image image) {
            this.image = image;
            this.activeLayerIndex = 0;
            this.selection = new MaskSelection();

            // Without the matching unsubscribe in Dispose, the image keeps this session alive and
            // its layer changes keep moving the active index.
            image.Layers.CollectionChanged += OnLayersCollectionChanged;
        }

        public void Dispose() {
            image.Layers.CollectionChanged -= OnLayersCollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void RaisePropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public Image Image {
            get { return image; }
        }

        public int ActiveLayerIndex {
            get { return activeLayerIndex; }
            set {
                // Valid indexes run from 0 to Count - 1, so while the image has no layers every
                // assignment throws.
                if (value < 0 || value >= image.Layers.Count) {
                    throw new ArgumentOutOfRangeException();
                }
                // Assigning the current index raises nothing. Both names are raised because
                // ActiveLayer is read through the index.
                if (activeLayerIndex != value) {
                    activeLayerIndex = value;
                    RaisePropertyChanged("ActiveLayerIndex");
                    RaisePropertyChanged("ActiveLayer");
                }
            }
        }

        public Layer ActiveLayer {
            get { return image.Layers[activeLayerIndex]; }
        }

        internal CompositeLayer ActiveCompositeLayer {
            get {
                CompositeLayer compositeLayer = ActiveLayer as CompositeLayer;
                // Callers can test IsActiveLayerComposite first to avoid this exception.
                if (compositeLayer == null) { throw new InvalidOperationException("Active layer is not a composite layer"); }
                return compositeLayer;
            }
        }

        internal bool IsActiveLayerComposite {
            get { return ActiveLayer is CompositeLayer; }
        }

        public MaskSelection Selection {
            get { return selection; }
        }

        public Selection EffectiveSelection {
            // An empty mask stands for the whole image, as a new rectangle over its bounds on each
            // read.
            get { return this.selection.IsEmpty ? new RectangularSelection(this.image.Bounds) : this.selection; }
        }

        internal bool HasSelection {
            get { return !this.selection.IsEmpty; }
        }

        internal IUndoableOperation InsertLayer(NewCommand command, Layer layer) {
            // Inserts just above the active layer. The Add handler then makes it active: active 2
            // gives insertion at 3, and the active index becomes 3 before the operation is built.
            int insertionIndex = this.activeLayerIndex + 1;
            this.image.Layers.Insert(insertionIndex, layer);
            return new AddLayerOperation(command.Name, this, layer, insertionIndex);
        }

        internal Layer CloneActiveLayer() {
            Layer result = this.ActiveLayer.Clone();
            // The copy's name is the active layer's name with " Copy" appended.
            result.Name = this.ActiveLayer.Name + " Copy";
            return result;
        }

        internal CompositeLayer CloneSelectedContents() {
            // Passes the mask itself, not EffectiveSelection, so an empty mask is not widened to
            // the image bounds here.
            CompositeLayer result = this.ActiveCompositeLayer.Clone(this.selection);
            result.Name = this.ActiveLayer.Name + " Copy";
            return result;
        }

        private void OnLayersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only Add and Remove are handled, so any other action leaves the active index
            // unchanged.
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    // Any addition, from any caller, makes the new layer active.
                    ActiveLayerIndex = e.NewStartingIndex;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // A removal at or below the active layer moves the index down with it, so the
                    // same layer stays active, or the one below the removed active layer. Example:
                    // active 2 of 4 layers, layer 1 removed, so it becomes 1. When the bottom
                    // active layer is removed, the index stays 0 but names another layer.
                    if (e.OldStartingIndex <= activeLayerIndex && activeLayerIndex > 0) { ActiveLayerIndex = activeLayerIndex - 1; }
                    else if (e.OldStartingIndex == activeLayerIndex) { RaisePropertyChanged("ActiveLayer"); }
                    break;
            }
        }
    }
}
