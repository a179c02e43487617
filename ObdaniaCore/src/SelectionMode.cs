namespace Obdania.Core
{
    /// <summary>
    /// Specifies how to combine old and new selections.
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// Default is the first value and the zero default.
        /// </summary>
        Default,
        Add,
        Subtract
    }
}
