/*
 * Accepts a layer preview command to apply, or clears it.
 */
namespace Obdania.Editor.Preview
{
	public interface IPreviewCommandTarget
	{
		void SetPreviewCommand(LayerPreviewCommand command);

		void ClearPreviewCommand();
	}
}
