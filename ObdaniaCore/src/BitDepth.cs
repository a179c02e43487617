/*
 * Two sample bit depths: eight bits or sixteen bits.
 */
namespace Obdania.Core
{
    public enum BitDepth
    {
        Bits8,
        Bits16
    }
}
