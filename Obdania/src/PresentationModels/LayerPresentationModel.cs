/*
 * Lets the layers panel drive a LayerService: the list, the active index and the change event pass
 * straight through, and commands are forwarded. Renaming first asks for a name in a dialog, and
 * layer properties are edited as an adjustment through the adjustment UI host.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Obdania.Adjustments;
using Obdania.Editor.Services;
using Obdania.UI;

namespace Obdania.PresentationModels
{
    public sealed class LayerPresentationModel : PresentationModelBase<LayerService>
    {
        private readonly IAdjustmentUIHost uiHost;

        public LayerPresentationModel(LayerService service, IAdjustmentUIHost uiHost) : base(service)
        {
            this.uiHost = uiHost;
        }

        public IList Layers
        {
            get { return Service.Layers; }
        }

        public event EventHandler LayersChanged
        {
            // Handlers live on the service's event, so remove them here or the service keeps them.
            add { Service.LayersChanged += value; }
            remove { Service.LayersChanged -= value; }
        }

        public int ActiveLayerIndex
        {
            get { return Service.ActiveLayerIndex; }
        }

        public void OnRenameLayer(object sender, EventArgs e)
        {
            // The as cast passes null as owner when the sender is not a Control; the active
            // layer's name is offered as the default.
            string name = InputDialog.Show(sender as Control, "Rename Layer", "Enter new name:", Service.ActiveLayerName, "Rename");
            if (name != null)
            {
                Service.RenameLayer(name);
            }
        }

        public void OnEditLayerProperties(object sender, EventArgs e)
        {
            uiHost.BeginAdjustment(new LayerPropertiesAdjustment(Service));
        }

        public void SetActiveLayer(int index)
        {
            Service.SetActiveLayer(index);
        }

        public void ToggleVisibility(int index)
        {
            Service.ToggleVisibility(index);
        }

        public void ReorderLayer(int fromIndex, int toIndex)
        {
            Service.ReorderLayer(fromIndex, toIndex);
        }
    }
}
