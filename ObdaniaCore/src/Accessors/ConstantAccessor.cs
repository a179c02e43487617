/*
 * Supplies one fixed byte for every pixel of a rectangle without storing any pixels. Reads fill
 * the caller's whole buffer whatever the line index, and writes are refused.
 */
namespace Obdania.Core.Accessors
{
    /** Provides read-only access to a channel full of a constant value */
    public sealed class ConstantAccessor : Accessor
    {
        private readonly Rectangle bounds;
        private readonly byte value;

        public ConstantAccessor(Rectangle bounds, double value)
        {
            this.bounds = bounds;
            // The 0..1 value is mapped to a byte by truncation, so 1.0 gives 255 and 0.5 gives
            // 127, because 127.5 is cut down.
            this.value = (byte)(value * 255.0);
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Rectangle Bounds
        {
            get { return bounds; }
        }

        public override void Read(int index, byte[] buffer)
        {
            for (int i = 0; i < buffer.Length; ++i)
            {
                buffer[i] = value;
            }
        }

        public override void Write(int index, byte[] buffer)
        {
            throw new System.NotSupportedException();
        }
    }
}
