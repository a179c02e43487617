/*
 * Approximates a Gaussian blur with three successive box blurs, or, when the derived box size is
 * 0, with a fixed 3x3 kernel weighted 1-2-1 and divided by 16. The constructor derives the box
 * size from the radius, and Apply runs the first pass from src to dest and the remaining two on
 * dest.
 */
namespace Obdania.Filters
{
    using Obdania.Core;
    using System;

    public sealed class GaussianBlurFilter : Filter
    {
        private static readonly ConvolutionFilter GaussianBlurFilter3x3 = new ConvolutionFilter(new int[] { 1, 2, 1, 2, 4, 2, 1, 2, 1 }, 16, 0);

        private readonly int boxSize;
        private readonly BoxBlurFilter boxFilter;
        private readonly BoxBlurFilter boxFilter1;

        public GaussianBlurFilter(BlurParams parameters) : this(parameters.Radius)
        {
        }

        public GaussianBlurFilter(int radius)
        {
            if (radius == 1)
            {
                this.boxSize = 0;
            }
            else
            {
                // Rounds to the nearest integer: radius 2 gives 2*3*2.5066/4 + 0.5 ≈ 4.26, so 4;
                // radius 0 also gives 0 and takes the 3x3 path.
                this.boxSize = (int)(radius * 3 * Math.Sqrt(2 * Math.PI) / 4 + 0.5);
            }

            BlurParams boxParams = new BlurParams();
            boxParams.Radius = this.boxSize;
            this.boxFilter = new BoxBlurFilter(boxParams);

            BlurParams box1Params = new BlurParams();
            box1Params.Radius = this.boxSize + 1;
            this.boxFilter1 = new BoxBlurFilter(box1Params);
        }

        public override void Apply(Accessor src, Accessor dest)
        {
            if (this.boxSize == 0)
            {
                GaussianBlurFilter3x3.Apply(src, dest);
                return;
            }

            this.boxFilter.Apply(src, dest);
            this.boxFilter.Apply(dest, dest);

            // For an even box size the third pass uses box size + 1, so radius 2 runs 4, 4, 5.
            if (this.boxSize % 2 == 0)
            {
                this.boxFilter1.Apply(dest, dest);
            }
            else
            {
                this.boxFilter.Apply(dest, dest);
            }
        }
    }
}
