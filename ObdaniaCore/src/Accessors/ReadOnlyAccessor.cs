/*
 * Forwards reads and bounds of another accessor unchanged and rejects every write.
 * Accessor.AsReadOnly returns this wrapper.
 */
namespace Obdania.Core.Accessors
{
    /** Provides read-only access to a channel */
    internal class ReadOnlyAccessor : Accessor
    {
        private readonly Accessor acc;

        internal ReadOnlyAccessor(Accessor acc)
        {
            this.acc = acc;
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Rectangle Bounds
        {
            get { return acc.Bounds; }
        }

        public override void Read(int index, byte[] buffer)
        {
            acc.Read(index, buffer);
        }

        public override void Write(int index, byte[] buffer)
        {
            // This throws even when the wrapped accessor is writable, so writes must go through
            // the original accessor.
            throw new System.NotSupportedException("Cannot write to a read-only accessor");
        }
    }
}
