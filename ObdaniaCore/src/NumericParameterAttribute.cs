/*
 * Attribute giving an integer parameter range, which is 0 through 100 unless MinValue or MaxValue
 * is set.
 */
#pragma warning disable 1591

namespace Obdania.Core
{
    public sealed class NumericParameterAttribute : ParameterAttribute
    {
        public NumericParameterAttribute()
        {
            this.MinValue = 0;
            this.MaxValue = 100;
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }
    }
}
