/*
 * Holds an integer width and height for image and layer dimensions and for Rectangle.Size. It
 * gives value equality over both fields and a text form such as "15x6".
 */
namespace Obdania.Core
{
    /// <summary>
    /// An immutable width and height.
    /// </summary>
    public struct Size
    {
        public static readonly Size Zero = new Size(0, 0);

        private readonly int width;
        private readonly int height;

        public Size(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public static bool operator ==(Size a, Size b)
        {
            // == and Equals compare the same two fields, which keeps equal sizes in step with
            // equal hashes.
            return a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Size a, Size b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Size && this == (Size)obj;
        }

        public override int GetHashCode()
        {
            // For 15x6 the hash is 15 * 31 + 6 = 471.
            return width * 31 + height;
        }

        public override string ToString()
        {
            return width + "x" + height;
        }
    }
}
