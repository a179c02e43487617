/*
 * Property attribute holding a display index, which defaults to int.MaxValue when not set.
 */
namespace Obdania.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute()
        {
            this.DisplayIndex = int.MaxValue;
        }

        public int DisplayIndex { get; set; }
    }
}
