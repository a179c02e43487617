namespace Obdania.Core
{
    /** Provides multi-channel access to a composite layer */
    public sealed class CompositeAccessor
    {
        /// <summary>
        /// Alpha may be null; red, green and blue must all be set.
        /// </summary>
        private readonly Accessor red, green, blue, alpha;

        internal CompositeAccessor(Accessor red, Accessor green, Accessor blue, Accessor alpha)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
            this.alpha = alpha;
        }

        /** The bounds of this accessor */
        public Rectangle Bounds
        {
            // Size and position come from red, and the other channels are assumed to match.
            get { return red.Bounds; }
        }

        /** Shortcut for this.Bounds.Width */
        public int Width
        {
            get { return red.Width; }
        }

        /* Shortcut for this.Bounds.Height */
        public int Height
        {
            get { return red.Height; }
        }

        /** The red channel accessor */
        public Accessor Red
        {
            get { return red; }
        }

        /** The green channel accessor */
        public Accessor Green
        {
            get { return green; }
        }

        /** The blue channel accessor */
        public Accessor Blue
        {
            get { return blue; }
        }

        /** The opacity channel accessor */
        public Accessor Alpha
        {
            get { return alpha; }
        }

        /// <summary>
        /// Keeps the same colour accessors and swaps only the alpha.
        /// </summary>
        internal CompositeAccessor WithAlpha(Accessor newAlpha)
        {
            return new CompositeAccessor(red, green, blue, newAlpha);
        }

        /** Fill an accessor with the given value */
        public void Fill(byte value)
        {
            Red.Fill(value);
            Green.Fill(value);
            Blue.Fill(value);

            if (Alpha != null)
            {
                Alpha.Fill(value);
            }
        }

        /** Copy src to dest */
        public static void Copy(CompositeAccessor src, CompositeAccessor dest)
        {
            Accessor.Copy(src.Red, dest.Red);
            Accessor.Copy(src.Green, dest.Green);
            Accessor.Copy(src.Blue, dest.Blue);

            // Alpha is only copied when both sides have one; otherwise it is left as is.
            if (src.Alpha != null && dest.Alpha != null)
            {
                Accessor.Copy(src.Alpha, dest.Alpha);
            }
        }
    }
}
