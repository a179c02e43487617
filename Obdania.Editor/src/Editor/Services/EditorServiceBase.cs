using System;
using System.ComponentModel;
using Obdania.Threading;

namespace Obdania.Editor.Services
{
    /// <summary>
    /// Base of the services that presentation models bind to. PropertyChanged is raised on the
    /// thread that created the service, whichever thread made the change.
    /// </summary>
    public abstract class EditorServiceBase : SynchronizationBase, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Dispose()
        {
        }

        protected void MarshalRaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                Marshal(new EventHandler<PropertyChangedEventArgs>(handler.Invoke), new PropertyChangedEventArgs(propertyName));
        }
    }
}
