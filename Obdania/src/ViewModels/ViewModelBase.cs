/*
 * Base for view models that notify property changes by handing each notification to the inherited
 * Marshal method, and whose SetValue assigns a backing field only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obdania.Threading;

namespace Obdania.ViewModels
{
    public abstract class ViewModelBase : SynchronizationBase, IDisposable, INotifyPropertyChanged
    {
        public virtual void Dispose()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the event to a local before the null check means a handler removed between
            // check and call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                this.Marshal(new EventHandler<PropertyChangedEventArgs>(handler.Invoke), new PropertyChangedEventArgs(propertyName));
            }
        }

        protected bool SetValue<T>(ref T field, T value, string propertyName)
        {
            // The default comparer for T decides equality, so setting 5 over 5 skips assignment
            // and notification and returns false.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                this.RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }
    }
}
