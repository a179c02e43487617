/*
 * Shows an image view's size and zoom as text and turns zoom commands into changes of view.Zoom.
 * Only ImageSize and Zoom changes are relayed as presentation changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obdania.Editor;

namespace Obdania.PresentationModels
{
    public sealed class ViewPresentationModel : PresentationModelBase
    {
        private readonly IImageView view;
        private readonly Control imageControl;

        public ViewPresentationModel(IImageView view, Control imageControl)
        {
            this.view = view;
            this.imageControl = imageControl;

            view.PropertyChanged += OnViewPropertyChanged;
        }

        public override void Dispose()
        {
            view.PropertyChanged -= OnViewPropertyChanged;

            base.Dispose();
        }

        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ImageSize" || e.PropertyName == "Zoom")
            {
                RaisePresentationChanged();
            }
        }

        public string ImageSize
        {
            // A 640 by 480 image reads "640 × 480 px".
            get { return string.Format("{0} × {1} px", view.ImageSize.Width, view.ImageSize.Height); }
        }

        public string Zoom
        {
            // P multiplies by 100 with two decimals, so 0.5 reads as 50.00 % in the invariant
            // culture.
            get { return string.Format("{0:P}", view.Zoom); }
        }

        public void OnLoad(object sender, EventArgs e)
        {
            // Fits but never enlarges: a 2000 by 1000 image in an 800 by 600 control gives
            // min(0.4, 0.6) = 0.4, while a small image that would fit at 3.0 opens at 1.0.
            view.Zoom = Math.Min(1.0, GetZoomToFit());
        }

        public void OnZoomIn(object sender, EventArgs e)
        {
            view.Zoom *= 2.0;
        }

        public void OnZoomOut(object sender, EventArgs e)
        {
            view.Zoom /= 2.0;
        }

        public void OnZoom100Percent(object sender, EventArgs e)
        {
            view.Zoom = 1.0;
        }

        public void OnZoomToFit(object sender, EventArgs e)
        {
            view.Zoom = GetZoomToFit();
        }

        private double GetZoomToFit()
        {
            Core.Size size = view.ImageSize;
            // In double arithmetic a zero image dimension gives infinity or NaN, not an exception.
            double w = (double)imageControl.Width / size.Width;
            double h = (double)imageControl.Height / size.Height;
            return Math.Min(w, h);
        }
    }
}
