/*
 * Maps between screen and image coordinates for an image drawn at a given scale and centred in a
 * screen area. Create works out the scaled size, a centring offset that is never negative, a
 * matrix that scales and then offsets, and a clip rectangle of the scaled size. ScreenToImage
 * undoes the same offset and scale.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obdania.UI
{
    public class ImageLayout
    {
        private Matrix transform;
        private Rectangle clipRect;

        private Point offset;
        private double scale;

        public Matrix ScreenTransform { get { return transform; } }
        public Rectangle ClipRectangle { get { return clipRect; } }

        public Point ScreenToImage(Point pt)
        {
            // Integer casts truncate toward zero: with offset 100 and scale 2, screen x 301 maps
            // to image x 100.
            pt.X = (int)((pt.X - offset.X) / scale);
            pt.Y = (int)((pt.Y - offset.Y) / scale);

            return pt;
        }

        public static ImageLayout Create(Size screenSize, Size imageSize, double scale)
        {
            Size scaledSize = new Size((int)(imageSize.Width * scale),
                                       (int)(imageSize.Height * scale));

            // A screen 800 wide with a scaled width of 1000 gives 0 rather than -100, so oversized
            // images start at the left edge.
            Point offset = new Point(Math.Max(0, (screenSize.Width - scaledSize.Width) / 2),
                                     Math.Max(0, (screenSize.Height - scaledSize.Height) / 2));

            Matrix transform = new Matrix();
            transform.Scale((float)scale, (float)scale);
            // Appended, so the offset is applied in screen pixels after scaling rather than being
            // scaled, as ScreenToImage undoes it.
            transform.Translate(offset.X, offset.Y, MatrixOrder.Append);

            Rectangle clipRect = new Rectangle(Point.Empty, scaledSize);

            return new ImageLayout
            {
                transform = transform,
                clipRect = clipRect,
                offset = offset,
                scale = scale
            };
        }

        public static readonly ImageLayout Identity = Create(Size.Empty, Size.Empty, 1.0);
    }
}
