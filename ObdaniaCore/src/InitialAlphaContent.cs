#pragma warning disable 1591

namespace Obdania.Core
{
    /// <summary>
    /// Specifies the initial content of the alpha channel when a new layer is added to a document.
    /// </summary>
    public enum InitialAlphaContent
    {
        /// <summary>
        /// Transparent is the first value and so the default.
        /// </summary>
        Transparent,
        Opaque
    }
}
