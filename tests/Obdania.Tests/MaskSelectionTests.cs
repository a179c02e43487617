using Obdania.Core;
using Xunit;

namespace Obdania.Tests
{
    public class MaskSelectionTests
    {
        private static byte At(MaskSelection s, int x, int y)
        {
            var acc = s.GetAccessor();
            if (!acc.Bounds.Contains(new Point(x, y))) return 0;
            var row = new byte[acc.Width];
            acc.Read(y - acc.Bounds.Y, row);
            return row[x - acc.Bounds.X];
        }

        [Fact]
        public void RectangleThenInvert()
        {
            var s = new MaskSelection();
            s.SelectRectangle(new Rectangle(2, 2, 3, 3), SelectionMode.Default);
            Assert.Equal(new Rectangle(2, 2, 3, 3), s.Bounds);
            s.InvertSelection(new Rectangle(0, 0, 10, 10));
            Assert.Equal(0, At(s, 3, 3));
            Assert.Equal(255, At(s, 0, 0));
            Assert.Equal(new Rectangle(0, 0, 10, 10), s.Bounds);
        }
    }
}
