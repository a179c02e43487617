/*
 * Flags describing what a read or write lost; Full sets none.
 */
namespace Obdania.Core
{
    using System;

    [Flags]
    public enum ImageFidelity
    {
        Full = 0,
        ConversionLoss = 1 << 0,
        UnsupportedFeatures = 1 << 1
    }
}
