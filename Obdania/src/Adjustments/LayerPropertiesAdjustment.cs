/*
 * Presents editing of layer properties as an adjustment. Parameter creation, application and
 * preview commands all come from the layer service. The name is fixed, and zoom correction is
 * never required, so these operations flow through the same tracker as filters.
 */
using Obdania.Editor;
using Obdania.Editor.Services;

namespace Obdania.Adjustments
{
    public sealed class LayerPropertiesAdjustment : IAdjustment
    {
        private readonly LayerService service;

        /// <summary>
        /// The service supplies the parameter object, applies it and builds its preview command, so
        /// all three must come from the same service instance.
        /// </summary>
        public LayerPropertiesAdjustment(LayerService service)
        {
            this.service = service;
        }

        public string Name
        {
            get { return "Layer Properties"; }
        }

        public object CreateParameterObject()
        {
            return service.CreateLayerPropertiesParameterObject();
        }

        public void Apply(object parameterObject)
        {
            service.UpdateLayerProperties(parameterObject);
        }

        public LayerPreviewCommand CreatePreviewCommand(object parameterObject)
        {
            return service.CreateLayerPropertiesPreviewCommand(parameterObject);
        }

        public bool RequiresZoomCorrection
        {
            get { return false; }
        }
    }
}
