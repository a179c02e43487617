/*
 * Runs a filter chosen from a menu. Filters with parameters open an adjustment through the UI
 * host, and the others apply at once to the filter service.
 */
using System;
using System.Windows.Forms;
using Obdania.Adjustments;
using Obdania.Editor.Services;

namespace Obdania.PresentationModels {
	public sealed class FilterPresentationModel : PresentationModelBase<FilterService> {

		private readonly IAdjustmentUIHost uiHost;

		public FilterPresentationModel(FilterService service, IAdjustmentUIHost uiHost) : base(service) {
			this.uiHost = uiHost;
		}

		public void OnFilterClicked(object sender, EventArgs e) {
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
				return;
			// The item's Tag must hold a filter definition, because any other value makes this
			// cast throw.
			IFilterDefinition definition = (IFilterDefinition)menuItem.Tag;
			if (definition.HasParameters)
				uiHost.BeginAdjustment(new FilterAdjustment(definition, Service));
			else
				definition.Apply(Service, null);
		}
	}
}
