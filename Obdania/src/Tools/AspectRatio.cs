/*
 * Holds a ratio a:b, taken from two numbers, a Size or text such as "16:9", and constrains
 * rectangles by deriving height from width.
 */
using System;
using System.Drawing;

namespace Obdania.Tools
{
    public class AspectRatio
    {
        private readonly double a;
        private readonly double b;

        public AspectRatio(double a, double b)
        {
            this.a = a;
            this.b = b;
        }

        public AspectRatio(Size size) : this(size.Width, size.Height)
        {
        }

        public double Ratio
        {
            get { return this.a / this.b; }
        }

        public Rectangle Constrain(Rectangle rect)
        {
            // Width stays and height truncates: width 100 at 16:9 gives 100 * 9 / 16 = 56.25, so
            // 56.
            rect.Height = (int)(rect.Width * this.b / this.a);
            return rect;
        }

        public static AspectRatio Parse(string str)
        {
            // Exactly one colon is allowed; each side parses in the current culture.
            string[] values = str.Split(new char[] { ':' });
            if (values.Length != 2)
            {
                throw new FormatException();
            }

            double a, b;
            if (!(double.TryParse(values[0], out a) && double.TryParse(values[1], out b)))
            {
                throw new FormatException();
            }

            return new AspectRatio(a, b);
        }
    }
}
