/*
 * Holds an integer x and y, used as pixel positions by Rectangle.Contains and the selection code.
 * It keeps only the two values and their text form.
 */
namespace Obdania.Core
{
    /// <summary>
    /// An immutable pair of integer coordinates.
    /// </summary>
    public struct Point
    {
        public static readonly Point Zero = new Point(0, 0);

        private readonly int x;
        private readonly int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }

        public override string ToString()
        {
            // Formats as "(3, 4)".
            return "(" + x + ", " + y + ")";
        }
    }
}
