/*
 * Scales every pixel passing through a wrapped accessor, on read and on write, by one fixed
 * opacity byte.
 */
namespace Obdania.Core.Accessors
{
    /** Masks the source accessor with a constant value */
    internal class ConstantMaskingAccessor : FilterAccessor
    {
        private readonly byte opacity;

        internal ConstantMaskingAccessor(Accessor acc, double opacity)
            : base(acc)
        {
            // Truncates the opacity, so 1.0 becomes 255 and 0.25 becomes 63.
            this.opacity = (byte)(opacity * 255.0);
        }

        protected override void Filter(int index, byte[] inBuffer, byte[] outBuffer)
        {
            for (int i = 0; i < inBuffer.Length; ++i)
            {
                outBuffer[i] = Pixel8.Multiply(inBuffer[i], opacity);
            }
        }
    }
}
