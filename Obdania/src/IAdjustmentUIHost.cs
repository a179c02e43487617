/*
 * Declares a host that receives an adjustment to start, through one call.
 */
using Obdania.Adjustments;

namespace Obdania
{
    public interface IAdjustmentUIHost
    {
        void BeginAdjustment(IAdjustment adjustment);
    }
}
