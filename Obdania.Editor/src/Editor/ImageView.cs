using System;
using System.ComponentModel;
using Obdania.Core;

namespace Obdania.Editor
{
	/// <summary>
	/// View coordinates are image coordinates times the zoom, rounded at each edge so that
	/// neighbouring rectangles still meet. The viewport is the part of the view on screen.
	/// </summary>
	public sealed class ImageView : IImageView
	{
		private Size imageSize;
		private double zoom = 1.0;
		private Rectangle viewport;

		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Set by the ImagePreview that renders into this view.
		/// </summary>
		public Size ImageSize
		{
			get { return imageSize; }
			internal set
			{
				imageSize = value;
				RaisePropertyChanged("ImageSize");
				RaisePropertyChanged("ViewSize");
			}
		}

		public Size ViewSize
		{
			get { return ImageToView(new Rectangle(Point.Zero, imageSize)).Size; }
		}

		public double Zoom
		{
			get { return zoom; }
			set
			{
				zoom = value;
				RaisePropertyChanged("Zoom");
				RaisePropertyChanged("ViewSize");
			}
		}

		public Rectangle Viewport
		{
			get { return viewport; }
			set
			{
				viewport = value;
				RaisePropertyChanged("Viewport");
			}
		}

		public Rectangle ViewToImage(Rectangle rect)
		{
			return Scale(rect, 1.0 / zoom);
		}

		public Rectangle ImageToView(Rectangle rect)
		{
			return Scale(rect, zoom);
		}

		private static Rectangle Scale(Rectangle rect, double factor)
		{
			int x = (int)Math.Round(rect.Left * factor);
			int y = (int)Math.Round(rect.Top * factor);
			return new Rectangle(x, y, (int)Math.Round(rect.Right * factor) - x, (int)Math.Round(rect.Bottom * factor) - y);
		}
	}
}
