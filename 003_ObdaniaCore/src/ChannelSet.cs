#pragma warning disable 1591

namespace Obdania.Core
{
    using System;

    /// <summary>
    /// Specifies none, one or more color channels.
    /// </summary>
    [Flags]
    public enum ChannelSet
    {
        /// <summary>
        /// Combined values are not simple ORs of Red, Green and Blue, so test bits rather than
        /// compare with those members.
        /// </summary>
        RGB = 23,
        Red = 1 << 0,
        Green = 1 << 1,
        Blue = 1 << 2,
        RedGreen = 11,
        GreenBlue = 14,
        BlueRed = 21
    }
}
