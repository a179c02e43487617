/*
 * Builds a small composite layer shaped like a brush tip and stamps it onto target layers. Create
 * makes the tip's alpha from a selection mask or leaves the tip as a plain square, and FromMask
 * copies a mask into the alpha of a newly built layer. Paint moves the tip over a point and
 * renders it into a composite target across the overlapping area. Erase instead blends the
 * target's alpha under the tip and raises a content-changed event for that area.
 */
using Obdania.Core.Accessors;
using Obdania.Filters;

namespace Obdania.Core
{
    /** A brush is a helper object used to paint a composite layer */
    public sealed class Brush
    {
        private readonly CompositeLayer layer;

        private Brush(CompositeLayer layer)
        {
            this.layer = layer;
            // Every brush requests an alpha channel here, because Erase reads the tip's alpha.
            layer.AddAlphaChannel(InitialAlphaContent.Opaque);
        }

        /** Create a brush */
        public static Brush Create(BrushType type, int size)
        {
            switch (type)
            {
            case BrushType.Round:
                MaskSelection mask = new MaskSelection();
                mask.SelectEllipse(new Rectangle(0, 0, size, size), SelectionMode.Default);
                return Brush.FromMask(mask.GetAccessor());

            case BrushType.SoftRound:
                // A soft tip needs size*3/16 to be at least 1, which means size 6 or more (6*3/16
                // = 1). Smaller sizes fall back to a hard round tip.
                if (size * 3 / 16 >= 1)
                {
                    MaskSelection mask2 = new MaskSelection();

                    // For size 16 the ellipse sits at (3,3) with diameter 10, which leaves a
                    // margin of 3 on every side for the blur to fill.
                    mask2.SelectEllipse(new Rectangle(size * 3 / 16, size * 3 / 16, size * 5 / 8, size * 5 / 8),
                                        SelectionMode.Default);

                    // Brings the mask to the full size×size square, which the accessor below and
                    // the finished tip then cover.
                    mask2.ExpandTo(new Rectangle(0, 0, size, size));

                    Accessor mask2Accessor = mask2.GetWritableAccessor(mask2.Bounds);
                    // The blur reads and writes the same accessor, with size/8 as its argument (2
                    // for size 16).
                    new BoxBlurFilter(size / 8).Apply(mask2Accessor, mask2Accessor);

                    return FromMask(mask2Accessor);
                }
                else
                {
                    return Create(BrushType.Round, size);
                }

            case BrushType.Square:
                CompositeLayer squareBrushLayer = new CompositeLayer(new Rectangle(0, 0, size, size));
                return new Brush(squareBrushLayer);

            default:
                throw new System.ArgumentOutOfRangeException("type");
            }
        }

        /** Create a brush from an alpha mask */
        public static Brush FromMask(Accessor mask)
        {
            // The new layer has the mask's bounds and an alpha channel. Only alpha is copied, so
            // the colour channels keep the zero bytes of new channels until SetColor fills them.
            CompositeLayerBuilder builder = new CompositeLayerBuilder(mask.Bounds, true);
            Accessor.Copy(mask, builder.GetCompositeAccessor().Alpha);
            return new Brush(builder.Build());
        }

        /** The width of this brush */
        public int Width
        {
            get { return layer.Bounds.Width; }
        }

        /** The height of this brush */
        public int Height
        {
            get { return layer.Bounds.Height; }
        }

        /** Changes the opacity of this brush */
        public double Opacity
        {
            get { return layer.Opacity; }
            set { layer.Opacity = value; }
        }

        public void SetColor(double r, double g, double b)
        {
            SetColor(Pixel8.FromDouble(r), Pixel8.FromDouble(g), Pixel8.FromDouble(b));
        }

        public void SetColor(byte r, byte g, byte b)
        {
            // Fills each colour channel over the whole tip. Alpha, and so the tip's shape, is left
            // untouched.
            var bounds = layer.Bounds;
            layer.Fill(ChannelType.Red, bounds, r);
            layer.Fill(ChannelType.Green, bounds, g);
            layer.Fill(ChannelType.Blue, bounds, b);
        }

        public void Paint(CompositeLayer target, int x, int y)
        {
            MoveTo(x, y);
            // Only the overlap of the target and the moved tip is rendered, so a tip that hangs
            // off an edge is clipped.
            Rectangle r = target.Bounds.Intersection(layer.Bounds);
            layer.Render(target, r);
        }

        public void Erase(Layer target, int x, int y)
        {
            MoveTo(x, y);
            Rectangle r = target.Bounds.Intersection(layer.Bounds);
            Accessor acc = target.GetWritableAccessor(ChannelType.Alpha, r);
            Accessor brushAlpha = layer.GetAccessor(ChannelType.Alpha, r);
            // Opacity 1.0 asks for alpha 0.0, and opacity 0.0 asks for alpha 1.0, each converted
            // by Pixel8.FromDouble.
            byte value = Pixel8.FromDouble(1.0 - Opacity);
            // The target alpha is both the blend source and the destination, and the brush alpha
            // is the mask. Each written pixel is therefore Pixel8.Blend of the fill value, the
            // current target alpha and the brush alpha.
            new BlendingAccessor(acc, acc, brushAlpha).Fill(value);
            target.RaiseContentChanged(r);
        }

        private void MoveTo(int x, int y)
        {
            // Both coordinates subtract half the width: a 16-pixel tip at (100, 50) moves its
            // layer to (92, 42).
            layer.MoveTo(x - Width/2, y - Width/2);
        }
    }
}
