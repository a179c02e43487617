/*
 * Exposes a plugin filter definition as an adjustment by forwarding the name, parameter creation,
 * application and preview to the definition. Application goes through the filter service.
 */
using Obdania.Editor;
using Obdania.Editor.Services;

namespace Obdania.Adjustments
{
    public sealed class FilterAdjustment : IAdjustment
    {
        private readonly IFilterDefinition filter;
        private readonly FilterService service;

        public FilterAdjustment( IFilterDefinition filter, FilterService service )
        {
            this.filter = filter;
            this.service = service;
        }

        public string Name
        {
            get { return filter.Name; }
        }

        public object CreateParameterObject()
        {
            return filter.CreateParameterObject();
        }

        public void Apply( object parameterObject )
        {
            filter.Apply( service, parameterObject );
        }

        public LayerPreviewCommand CreatePreviewCommand( object parameterObject )
        {
            return filter.CreatePreviewCommand( parameterObject );
        }

        /// <summary>
        /// Zoom correction is needed unless the filter is an IFilterUI marked as an adjustment. For
        /// example, a definition without IFilterUI gives true, and an IFilterUI with IsAdjustment
        /// set gives false.
        /// </summary>
        public bool RequiresZoomCorrection
        {
            get
            {
                IFilterUI filterUI = filter as IFilterUI;
                return filterUI == null || !filterUI.IsAdjustment;
            }
        }
    }
}
