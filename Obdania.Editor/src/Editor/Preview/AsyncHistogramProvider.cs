/*
 * Wraps a histogram provider, re-raising its change event through the inherited Marshal method
 * while reading the histogram directly from the source.
 */
using System;
using Obdania.Core;
using Obdania.Threading;

namespace Obdania.Editor.Preview
{
    public sealed class AsyncHistogramProvider : SynchronizationBase, IDisposable, IHistogramProvider
    {
        private readonly IHistogramProvider source;

        public AsyncHistogramProvider(IHistogramProvider source)
        {
            this.source = source;
            source.HistogramChanged += OnHistogramChanged;
        }

        public void Dispose()
        {
            // Dispose only unsubscribes; the source itself is left alone.
            source.HistogramChanged -= OnHistogramChanged;
        }

        private void OnHistogramChanged(object sender, EventArgs e)
        {
            // Copying the delegate before the null check keeps a concurrent unsubscribe from
            // nulling it between the check and the call.
            EventHandler handler = this.HistogramChanged;
            if (handler != null)
                this.Marshal(handler, e);
        }

        #region IHistogramProvider Members

        public Histogram Histogram
        {
            get { return source.Histogram; }
        }

        public event EventHandler HistogramChanged;

        #endregion
    }
}
