/*
 * Accepts a layer to show as an overlay, or clears it.
 */
using Obdania.Core;

namespace Obdania.Editor.Preview
{
	public interface IOverlayTarget
	{
		void SetOverlay(Layer overlay);

		void ClearOverlay();
	}
}
