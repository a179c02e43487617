/*
 * Base for accessors that transform lines on their way to or from a wrapped accessor. Read fetches
 * a line and filters it in place in the caller's buffer. Write filters into a private scratch
 * buffer and passes that on, so the caller's buffer stays unchanged.
 */
namespace Obdania.Core.Accessors
{
    /** Applies a filter to the source accessor */
    internal abstract class FilterAccessor : Accessor
    {
        private readonly Accessor acc;
        private byte[] buffer;

        internal FilterAccessor(Accessor acc)
        {
            this.acc = acc;
        }

        public override bool IsReadOnly
        {
            get { return acc.IsReadOnly; }
        }

        public override Rectangle Bounds
        {
            get { return acc.Bounds; }
        }

        public override void Read(int index, byte[] buffer)
        {
            acc.Read(index, buffer);
            Filter(index, buffer, buffer);
        }

        public override void Write(int index, byte[] buffer)
        {
            // The scratch buffer is sized by the first write's length and reused after that.
            if (this.buffer == null)
            {
                this.buffer = new byte[buffer.Length];
            }

            Filter(index, buffer, this.buffer);
            acc.Write(index, this.buffer);
        }

        protected abstract void Filter(int index, byte[] inBuffer, byte[] outBuffer);
    }
}
