/*
 * Base for presentation models built on one editor service: every property change of the service
 * is relayed as a presentation change, and Dispose unhooks that handler and disposes the service,
 * so the model owns it.
 */
using Obdania.Editor.Services;
using System.ComponentModel;

namespace Obdania.PresentationModels
{
    public abstract class PresentationModelBase<T> : PresentationModelBase where T : EditorServiceBase
    {
        private readonly T service;

        protected PresentationModelBase(T service)
        {
            this.service = service;

            service.PropertyChanged += OnServicePropertyChanged;
        }

        public override void Dispose()
        {
            service.PropertyChanged -= OnServicePropertyChanged;
            service.Dispose();
        }

        private void OnServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePresentationChanged();
        }

        protected T Service
        {
            get { return this.service; }
        }
    }
}
