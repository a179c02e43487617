#pragma warning disable 1591

namespace Obdania.Core
{
    /// <summary>
    /// Identifies a brush shape.
    /// </summary>
    public enum BrushType
    {
        /// <summary>
        /// Shapes a brush can take.
        /// </summary>
        Round,
        SoftRound,
        Square
    }
}
