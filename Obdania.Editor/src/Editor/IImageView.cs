/*
 * A zoomable view of an image, with its viewport, change notification and conversions between view
 * and image rectangles.
 */
using System.ComponentModel;
using Obdania.Core;

namespace Obdania.Editor
{
	public interface IImageView : INotifyPropertyChanged
	{
		Size ImageSize { get; }

		Size ViewSize { get; }

		double Zoom { get; set; }

		Rectangle Viewport { get; set; }

		Rectangle ViewToImage(Rectangle rect);

		Rectangle ImageToView(Rectangle rect);
	}
}
