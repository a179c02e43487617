/*
 * Builds a session around either an existing image or a new one whose single layer spans the given
 * size from the origin.
 */
using Obdania.Core;

namespace Obdania.Editor
{
	public sealed class SessionFactory
	{
		public enum Background
		{
			Transparent,
			White
		}

		/// <summary>
		/// The new image has one layer, named Background, filled as chosen.
		/// </summary>
		public Session CreateSession(int width, int height, Background background)
		{
			var layer = new CompositeLayer(new Rectangle(0, 0, width, height));
			layer.Name = "Background";
			if (background == Background.Transparent)
			{
				// Only the transparent background gets an alpha channel; white sets red, green and
				// blue to 255 over the whole layer.
				layer.AddAlphaChannel(InitialAlphaContent.Transparent);
			}
			else
			{
				layer.Fill(ChannelType.Red, layer.Bounds, 255);
				layer.Fill(ChannelType.Green, layer.Bounds, 255);
				layer.Fill(ChannelType.Blue, layer.Bounds, 255);
			}
			return CreateSession(new Image(layer));
		}

		public Session CreateSession(Image image)
		{
			return new Session(image);
		}
	}
}
