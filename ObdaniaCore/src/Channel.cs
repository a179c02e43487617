/*
 * Stores one plane of bytes for a rectangle, row after row, in a PixelBuffer and hands out line
 * accessors over it. The plain accessor reads rows of a sub-rectangle by start offset and stride.
 * The transposing accessor returns columns as lines by stepping one row width at a time. Clone
 * copies the pixels. CloneFrozen freezes the buffer and then shares it, so both channels see the
 * same pixels and both refuse writes. MoveTo changes only the bounds and never moves pixel data.
 */
using Obdania.Core.Accessors;

namespace Obdania.Core
{
    /** A channel is a collection of pixels in a layer with a given ChannelType */
    internal sealed class Channel : System.ICloneable
    {
        /// <summary>
        /// Not readonly, because MoveTo replaces it. The buffer length stays the width times height
        /// of the bounds it was created with.
        /// </summary>
        private Rectangle bounds;
        private readonly PixelBuffer pixelBuffer;

        internal Channel(Rectangle bounds)
            : this(bounds, new PixelBuffer(bounds.Width * bounds.Height))
        {
        }

        private Channel(Rectangle bounds, PixelBuffer pixelBuffer)
        {
            this.bounds = bounds;
            this.pixelBuffer = pixelBuffer;
        }

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        public Channel Clone()
        {
            return new Channel(bounds, pixelBuffer.Clone());
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        public Channel CloneFrozen()
        {
            // Freezing comes before sharing, so neither channel can write pixels that the other
            // one reads.
            Freeze();
            return new Channel(bounds, pixelBuffer);
        }

        public bool IsFrozen
        {
            get { return pixelBuffer.IsFrozen; }
        }

        public void Freeze()
        {
            pixelBuffer.Freeze();
        }

        public Accessor GetAccessor()
        {
            return GetAccessor(Bounds);
        }

        public Accessor GetAccessor(Rectangle rect)
        {
            return new ChannelAccessor(rect, Bounds, pixelBuffer);
        }

        internal Accessor GetTransposingAccessor()
        {
            // Width and height swap: a 3-wide, 2-high channel yields a 2-wide, 3-high accessor
            // whose line index selects a column.
            Rectangle transposedBounds = new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Width);
            return new TransposingChannelAccessor(transposedBounds, pixelBuffer);
        }

        public Channel GetCroppedCopy(Rectangle rect)
        {
            Channel copy = new Channel(rect);
            // Parts of rect outside the original bounds keep the zero bytes of a new channel.
            Rectangle r = rect.Intersection(Bounds);
            Accessor.Copy(GetAccessor(r), copy.GetAccessor(r));
            return copy;
        }

        public Channel GetResizedCopy(Rectangle rect, ResamplingAlgorithm algorithm)
        {
            Channel copy = new Channel(rect);
            // The algorithm gets the full source and full destination accessors, so the whole
            // channel maps onto the new rectangle's size.
            algorithm.Resample(GetAccessor(), copy.GetAccessor());
            return copy;
        }

        public void MoveTo(int x, int y)
        {
            bounds = bounds.MoveTo(x, y);
        }

        private class ChannelAccessor : Accessor
        {
            private readonly Rectangle accessorBounds;
            private readonly PixelBuffer pixelBuffer;
            private readonly int startIndex;
            private readonly int stride;

            internal ChannelAccessor(Rectangle accessorBounds, Rectangle channelBounds, PixelBuffer buffer)
            {
                // An accessor may cover part of the channel but never reach beyond it.
                if (!channelBounds.Contains(accessorBounds))
                {
                    throw new System.ArgumentException("Rectangle " + accessorBounds + " is out of bounds");
                }

                this.accessorBounds = accessorBounds;
                this.pixelBuffer = buffer;

                // This is the index of the accessor's top-left pixel in the row-major buffer. For
                // channel bounds (10,10,100,50) and an accessor at (15,12), the start is 2*100 + 5
                // = 205.
                startIndex = (accessorBounds.Y - channelBounds.Y) * channelBounds.Width +
                             (accessorBounds.X - channelBounds.X);

                // Stride is the full channel width, so line n of a narrower accessor still lands
                // on channel row n plus its x offset.
                stride = channelBounds.Width;
            }

            public override Rectangle Bounds
            {
                get { return accessorBounds; }
            }

            public override bool IsReadOnly
            {
                // The accessor turns read-only once the shared buffer is frozen, even if that
                // happens after the accessor was created.
                get { return pixelBuffer.IsFrozen; }
            }

            public override void Read(int index, byte[] buffer)
            {
                pixelBuffer.Read(buffer, Offset(index), accessorBounds.Width);
            }

            public override void Write(int index, byte[] buffer)
            {
                pixelBuffer.Write(buffer, Offset(index), accessorBounds.Width);
            }

            private int Offset(int index)
            {
                return startIndex + index * stride;
            }
        }

        private class TransposingChannelAccessor : Accessor
        {
            private readonly Rectangle accessorBounds;
            private readonly PixelBuffer pixelBuffer;

            internal TransposingChannelAccessor(Rectangle accessorBounds, PixelBuffer buffer)
            {
                this.accessorBounds = accessorBounds;
                this.pixelBuffer = buffer;
            }

            public override Rectangle Bounds
            {
                get { return accessorBounds; }
            }

            public override bool IsReadOnly
            {
                get { return pixelBuffer.IsFrozen; }
            }

            public override void Read(int index, byte[] buffer)
            {
                // The index picks the column. Width bytes are gathered, stepping by Height, which
                // equals the channel's row width.
                pixelBuffer.ReadScattered(buffer, index, accessorBounds.Width, accessorBounds.Height);
            }

            public override void Write(int index, byte[] buffer)
            {
                pixelBuffer.WriteScattered(buffer, index, accessorBounds.Width, accessorBounds.Height);
            }
        }
    }
}
