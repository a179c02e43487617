/*
 * Blends each line written to a destination accessor with the same line of a source accessor,
 * weighted by the same line of a mask accessor. The read and write plumbing comes from
 * FilterAccessor.
 */
namespace Obdania.Core.Accessors
{
    /** Blends a source accessor with a destination accessor using a mask accessor */
    internal class BlendingAccessor : FilterAccessor
    {
        private readonly Accessor src;
        private readonly Accessor mask;

        /// <summary>
        /// These scratch lines are sized once from the source and mask widths and reused for every
        /// line. Both widths must cover the filtered line, because they are indexed by the same
        /// position.
        /// </summary>
        private byte[] srcBuffer;
        private byte[] maskBuffer;

        internal BlendingAccessor(Accessor src, Accessor dest, Accessor mask)
            : base(dest)
        {
            this.src = src;
            this.mask = mask;
            srcBuffer = new byte[src.Width];
            maskBuffer = new byte[mask.Width];
        }

        protected override void Filter(int index, byte[] inBuffer, byte[] outBuffer)
        {
            src.Read(index, srcBuffer);
            mask.Read(index, maskBuffer);

            for (int i = 0; i < inBuffer.Length; ++i)
            {
                outBuffer[i] = Pixel8.Blend(inBuffer[i], srcBuffer[i], maskBuffer[i]);
            }
        }
    }
}
