/*
 * Counts how often each byte value from 0 to 255 occurs, keeping a running total and the most
 * frequent value, and answers fractions and percentiles from those counts. Create fills a
 * histogram with the desaturated grey value of every pixel in a composite accessor's red, green
 * and blue channels.
 */
using System;

namespace Obdania.Core
{
    public sealed class Histogram
    {
        private readonly int[] counts;
        private int total;
        private byte maxValue;

        public Histogram()
        {
            counts = new int[256];
            total = 0;
            maxValue = 0;
        }

        public void Increment(byte value)
        {
            Increment(value, 1);
        }

        public void Increment(byte value, int count)
        {
            counts[value] += count;
            total += count;

            // On a tie the earlier most-frequent value is kept, because only a strictly larger
            // count replaces it. With no increments, MaxValue is 0.
            if (counts[value] > counts[maxValue])
            {
                maxValue = value;
            }
        }

        public byte MaxValue
        {
            get { return maxValue; }
        }

        public double GetFraction(byte value)
        {
            // An empty histogram reports 0 instead of dividing by zero.
            return total == 0 ? 0.0 : (double) counts[value] / total;
        }

        /* percentile is between 0 and 100, use 50 for median */
        public byte GetPercentile(int percentile)
        {
            if (percentile < 0 || percentile > 100)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (total == 0)
            {
                return 0;
            }

            // This is the number of samples to pass. The long product keeps percentile*total from
            // overflowing. It is at least 1, so percentile 0 returns the smallest value present,
            // and 50% of 10 samples gives 5.
            int count = Math.Max(1, (int) ((long) percentile * total / 100));

            byte value = 0;

            while (value <= 255)
            {
                // Walks the values upward until the running count reaches the target. With counts
                // {10:3, 20:4, 30:3} and 50%, the target is 5, which is reached at 20.
                count -= counts[value];
                if (count <= 0)
                {
                    return value;
                }

                value++;
            }

            return value;
        }

        public static Histogram Create(CompositeAccessor acc)
        {
            Histogram histogram = new Histogram();

            int width = acc.Width;
            byte[] redBuffer = new byte[width];
            byte[] greenBuffer = new byte[width];
            byte[] blueBuffer = new byte[width];

            for (int y = 0; y < acc.Height; ++y)
            {
                acc.Red.Read(y, redBuffer);
                acc.Green.Read(y, greenBuffer);
                acc.Blue.Read(y, blueBuffer);

                for (int x = 0; x < redBuffer.Length; ++x)
                {
                    // Each pixel adds one grey value, so a W×H accessor adds W×H to the total.
                    byte value = Pixel8.Desaturate(redBuffer[x], greenBuffer[x], blueBuffer[x]);
                    histogram.Increment(value);
                }
            }

            return histogram;
        }
    }
}
