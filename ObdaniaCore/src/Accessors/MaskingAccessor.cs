/*
 * Multiplies each pixel of a wrapped accessor by the matching pixel of a mask accessor, on both
 * read and write.
 */
namespace Obdania.Core.Accessors
{
    /** Masks a source accessor with a mask accessor */
    internal class MaskingAccessor : FilterAccessor
    {
        private readonly Accessor mask;
        private byte[] maskBuffer;

        internal MaskingAccessor(Accessor acc, Accessor mask)
            : base(acc)
        {
            this.mask = mask;
            maskBuffer = new byte[mask.Width];
        }

        protected override void Filter(int index, byte[] inBuffer, byte[] outBuffer)
        {
            // The mask line with the same index is read again on every call. The mask must be at
            // least as wide as the filtered line.
            mask.Read(index, maskBuffer);

            for (int i = 0; i < inBuffer.Length; ++i)
            {
                outBuffer[i] = Pixel8.Multiply(inBuffer[i], maskBuffer[i]);
            }
        }
    }
}
