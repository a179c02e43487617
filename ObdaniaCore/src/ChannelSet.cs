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
        /// Combined values are the ORs of Red, Green and Blue.
        /// </summary>
        RGB = Red | Green | Blue,
        Red = 1 << 0,
        Green = 1 << 1,
        Blue = 1 << 2,
        RedGreen = Red | Green,
        GreenBlue = Green | Blue,
        BlueRed = Blue | Red
    }
}
