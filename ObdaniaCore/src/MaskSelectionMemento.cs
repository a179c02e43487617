namespace Obdania.Core
{
	/// <summary>
	/// Stores the immutable state of a MaskSelection.
	/// </summary>
	public class MaskSelectionMemento
	{
		/// <summary>
		/// The channel that held the mask when this memento was taken.
		/// </summary>
		internal Channel mask;
	}
}
