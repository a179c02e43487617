using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Accessor = Obdania.Core.Accessor;
using Obdania.Gdi;

namespace Obdania.Drawing
{
    public class MarqueeGenerator
    {
        private const int MarqueeStride = 8;
        private const int MarqueeStrideMask = MarqueeStride - 1; // assume power of two

        public static Marquee GenerateMarquee(Accessor acc, Size size)
        {
            // Each pixel is a whole byte holding its palette index. The whole bitmap is locked and
            // the accessor's rows are reached by offset, as Mono's GDI+ neither locks 4bpp as 8bpp
            // nor places a partial lock's rows right.
            var bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format8bppIndexed);
            var data = bitmap.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
            try
            {
                GenerateMarquee(acc, new BitmapData { Scan0 = data.Scan0 + acc.Bounds.Y * data.Stride + acc.Bounds.X, Stride = data.Stride });
            }
            finally
            {
                // Unlock must run even if generation throws, otherwise the bitmap stays locked.
                bitmap.UnlockBits(data);
            }

            return new Marquee(bitmap, MarqueeStride);
        }

        /// <summary>
        /// A pixel is marked when it is non-empty and at least one of its four direct neighbours is
        /// empty; edge rows and columns are marked wherever non-empty.
        /// </summary>
        private static void GenerateMarquee(Accessor acc, BitmapData data)
        {
            int width = acc.Width;
            int height = acc.Height;

            // create three rows of marquee bits
            byte[] marquee = new byte[width];
            byte[] prev = new byte[width];
            byte[] curr = new byte[width];
            byte[] next = new byte[width];

            // calculate first row
            acc.Read(0, curr);
            for (int i = 0; i < curr.Length; ++i)
                marquee[i] = (byte)(curr[i] > 0 ? 1 : 0);

            // write first row
            Write(data, 0, marquee);

            // A single-row image has only its first row written.
            if (height > 1)
            {
                acc.Read(1, next);

                for (int y = 1; y <= height - 2; ++y)
                {
                    // shift rows down
                    byte[] temp = prev;
                    prev = curr;
                    curr = next;
                    acc.Read(y + 1, temp);
                    next = temp;

                    // left and right marquee are simple
                    marquee[0] = (byte)(curr[0] > 0 ? 1 : 0);
                    marquee[width - 1] = (byte)(curr[width - 1] > 0 ? 1 : 0);

                    // test the eight points surrounding each intermediate non-empty pixel to determine if it should be marqueed
                    for (int x = 1; x <= width - 2; ++x)
                    {
                        bool selected = curr[x] > 0
                            && (curr[x - 1] == 0 || curr[x + 1] == 0 || prev[x] == 0 || next[x] == 0);

                        marquee[x] = (byte)(selected ? 1 : 0);
                    }

                    Write(data, y, marquee);
                }

                // write last row
                for (int i = 0; i < next.Length; ++i)
                    marquee[i] = (byte)(next[i] > 0 ? 1 : 0);

                Write(data, height - 1, marquee);
            }
        }

        /// <summary>
        /// Replaces each marked value with a palette index 1..stride offset by column and row, so
        /// dashes run diagonally; e.g. row 3, column 6 gives (3+6)&amp;7+1 = 2.
        /// </summary>
        private static void Write(BitmapData data, int index, byte[] marquee)
        {
            // turn on pixels, and offset based on index
            for (int i = 0, offset = index & MarqueeStrideMask; i < marquee.Length; ++i, offset = (offset + 1) & MarqueeStrideMask)
            {
                if (marquee[i] > 0)
                    marquee[i] = (byte)(1 + offset);
            }

            // Overwrites the caller's marquee array in place; callers refill it before the next
            // row.
            Marshal.Copy(marquee, 0, data.Scan0 + index * data.Stride, marquee.Length);
        }
    }
}
