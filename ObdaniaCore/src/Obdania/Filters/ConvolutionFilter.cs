/*
 * Applies a 3x3 integer convolution to a plane of one byte per pixel, copying the first and last
 * rows and columns unchanged. Apply streams the source row by row through three rotating buffers
 * (above, current, below) and writes each result from a fourth output buffer, so only four rows
 * are held at once. Each interior pixel becomes the weighted sum of its nine neighbours,
 * integer-divided by scale, offset by the rounded bias and clamped.
 */
namespace Obdania.Filters
{
    using Obdania.Core;
    using System;

    public sealed class ConvolutionFilter : Filter
    {
        private readonly int[] kernel;
        private readonly int scale;
        private readonly double bias;

        public ConvolutionFilter(int[] kernel, int scale, double bias)
        {
            if (kernel.Length != 9)
            {
                throw new ArgumentException("Kernel must contain exactly 9 elements");
            }

            // Copied so that later changes to the caller's array do not alter the filter.
            this.kernel = (int[])kernel.Clone();
            this.scale = scale;
            this.bias = bias;
        }

        public override void Apply(Accessor src, Accessor dest)
        {
            int roundedBias = Pixel8.FromDouble(this.bias);
            int width = src.Width;
            int height = dest.Height;
            byte[] rowBuffer1 = new byte[width];
            byte[] rowBuffer2 = new byte[width];
            byte[] rowBuffer3 = new byte[width];
            byte[] rowBuffer4 = new byte[width];
            // Row 0 has no row above it, so it is written unchanged.
            src.Read(0, rowBuffer3);
            dest.Write(0, rowBuffer3);
            if (height > 1)
            {
                src.Read(1, rowBuffer4);

                for (int y = 1; y <= height - 2; y++)
                {
                    // Rotates the buffers and reuses the old 'above' buffer to hold row y + 1.
                    byte[] temp = rowBuffer2;
                    rowBuffer2 = rowBuffer3;
                    rowBuffer3 = rowBuffer4;
                    src.Read(y + 1, temp);
                    rowBuffer4 = temp;

                    // Copy leftmost and rightmost pixels unchanged
                    rowBuffer1[0] = rowBuffer3[0];
                    rowBuffer1[width - 1] = rowBuffer3[width - 1];

                    for (int x = 1; x <= width - 2; x++)
                    {
                        int sum =
                            this.kernel[0] * rowBuffer2[x - 1] +
                            this.kernel[1] * rowBuffer2[x] +
                            this.kernel[2] * rowBuffer2[x + 1] +

                            this.kernel[3] * rowBuffer3[x - 1] +
                            this.kernel[4] * rowBuffer3[x] +
                            this.kernel[5] * rowBuffer3[x + 1] +

                            this.kernel[6] * rowBuffer4[x - 1] +
                            this.kernel[7] * rowBuffer4[x] +
                            this.kernel[8] * rowBuffer4[x + 1];

                        // Example: nine kernel weights of 1 and a scale of 9 over a flat area of
                        // 90 give 810 / 9 = 90; division truncates toward zero, and a scale of 0
                        // throws.
                        rowBuffer1[x] = Pixel8.Clamp(sum / this.scale + roundedBias);
                    }

                    dest.Write(y, rowBuffer1);
                }

                // After the loop rowBuffer4 holds the last row, which is copied unchanged; this
                // also holds when height is 2.
                dest.Write(height - 1, rowBuffer4);
            }
        }
    }
}
