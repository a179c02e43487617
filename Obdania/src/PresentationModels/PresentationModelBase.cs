/*
 * Base class that keeps a list of view handlers and notifies them when the presentation changes.
 * Subscribing and unsubscribing use a lock-free compare-and-swap loop on the delegate field, and
 * raising reads one snapshot of it. RegisterView calls the new handler once straight away so the
 * view starts in sync.
 */
using System;
using System.Collections.Generic;

namespace Obdania.PresentationModels
{
    public abstract class PresentationModelBase : IDisposable
    {
        private EventHandler presentationChanged;

        /// <summary>
        /// Does nothing here; subclasses override it to release their own subscriptions.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public void RegisterView(EventHandler presentationChangedHandler)
        {
            this.PresentationChanged += presentationChangedHandler;
            // The immediate call lets a view draw its initial state without waiting for the first
            // change.
            presentationChangedHandler( this, EventArgs.Empty );
        }

        public void UnregisterView( EventHandler presentationChangedHandler )
        {
            this.PresentationChanged -= presentationChangedHandler;
        }

        private event EventHandler PresentationChanged
        {
            add
            {
                EventHandler oldValue, newValue;

                // Retries until no other thread has replaced the delegate between the read and the
                // swap, so concurrent subscriptions are not lost.
                do
                {
                    oldValue = presentationChanged;
                    newValue = (EventHandler) Delegate.Combine( oldValue, value );
                }
                while ( System.Threading.Interlocked.CompareExchange( ref presentationChanged, newValue, oldValue ) != oldValue );
            }

            remove
            {
                EventHandler oldValue, newValue;

                // Same retry loop as add. Removing a handler that was never added leaves the list
                // unchanged.
                do
                {
                    oldValue = presentationChanged;
                    newValue = (EventHandler) Delegate.Remove( oldValue, value );
                }
                while ( System.Threading.Interlocked.CompareExchange( ref presentationChanged, newValue, oldValue ) != oldValue );
            }
        }

        protected void RaisePresentationChanged()
        {
            // Copying the field first means a handler removed concurrently cannot make the
            // delegate null between the check and the call.
            var e = presentationChanged;
            if ( e != null )
            {
                e( this, EventArgs.Empty );
            }
        }
    }
}
