using Obdania.Core.Accessors;

namespace Obdania.Core
{
    /** Provides access to pixels in a layer or channel. */
    public abstract class Accessor
    {
        /** The bounds of this accessor */
        public abstract Rectangle Bounds { get; }

        /// <summary>
        /// The internal constructor keeps subclasses inside this assembly, so every accessor is one
        /// of the kinds defined here.
        /// </summary>
        internal Accessor()
        {
        }

        /** Gets a value indicating if this accessor is read-only */
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        /** Shortcut for this.Bounds.Width */
        public int Width
        {
            get { return Bounds.Width; }
        }

        /** Shortcut for this.Bounds.Height */
        public int Height
        {
            get { return Bounds.Height; }
        }

        /** Read a line from this accessor */
        public abstract void Read(int index, byte[] buffer);

        /** Write a line to this accessor */
        public abstract void Write(int index, byte[] buffer);

        /// <summary>
        /// Wraps this accessor without copying pixels; reads see later writes made through the
        /// original.
        /// </summary>
        public Accessor AsReadOnly()
        {
            return new ReadOnlyAccessor(this);
        }

        /** Fill an accessor with the given value */
        public void Fill(byte value)
        {
            // One buffer is reused for every row, since Write takes a whole line of Width bytes.
            byte[] buffer = new byte[Width];
            for (int i = 0; i < buffer.Length; ++i)
            {
                buffer[i] = value;
            }

            for (int y = 0; y < Height; ++y)
            {
                Write(y, buffer);
            }
        }

        /** Copy src to dest */
        public static void Copy(Accessor src, Accessor dest)
        {
            // Only the size is compared, not the position, so regions at different offsets can be
            // copied.
            if (src.Width != dest.Width || src.Height != dest.Height)
            {
                throw new System.ArgumentException("Source and destination accessors must have same dimensions");
            }

            // Rows are moved one at a time through a single buffer of one line.
            byte[] buffer = new byte[src.Width];
            for (int i = 0; i < src.Height; ++i)
            {
                src.Read(i, buffer);
                dest.Write(i, buffer);
            }
        }
    }
}
