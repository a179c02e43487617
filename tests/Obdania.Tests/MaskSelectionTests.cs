/*
 * Checks MaskSelection's rectangle, ellipse, contiguous and mask selection, with the Default, Add
 * and Subtract modes and inversion, by reading single mask bytes and comparing Bounds. At returns
 * 0 for points outside the mask's accessor bounds, so callers can probe anywhere. EditorTests and
 * FilterTests use it too.
 */
using Obdania.Core;
using Xunit;

namespace Obdania.Tests
{
    public class MaskSelectionTests
    {
        internal static byte At(MaskSelection s, int x, int y)
        {
            var acc = s.GetAccessor();
            // Checked first because indexing the row with a point outside the bounds would fall
            // outside the array.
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

        [Fact]
        public void EllipseFillsTheMiddleNotTheCorners()
        {
            var s = new MaskSelection();
            // The mask covers the full 8x6 box, so bounds match it even though the corners are
            // left out.
            s.SelectEllipse(new Rectangle(10, 20, 8, 6), SelectionMode.Default);
            Assert.Equal(new Rectangle(10, 20, 8, 6), s.Bounds);
            // (10,23) is on the middle of the left edge and (14,25) on the middle of the bottom
            // row, both inside; the corners (10,20) and (17,25) are outside.
            Assert.Equal(255, At(s, 10, 23));
            Assert.Equal(255, At(s, 14, 25));
            Assert.Equal(0, At(s, 10, 20));
            Assert.Equal(0, At(s, 17, 25));
        }

        [Fact]
        public void AddThenSubtract()
        {
            var s = new MaskSelection();
            s.SelectRectangle(new Rectangle(0, 0, 4, 4), SelectionMode.Default);
            s.SelectRectangle(new Rectangle(6, 6, 2, 2), SelectionMode.Add);
            // Bounds grow to the union of both rectangles, (0,0,8,8), while the gap at (5,5) stays
            // unselected.
            Assert.Equal(new Rectangle(0, 0, 8, 8), s.Bounds);
            Assert.Equal(255, At(s, 1, 1));
            Assert.Equal(0, At(s, 5, 5));
            Assert.Equal(255, At(s, 7, 7));
            // Reaches past the mask; what is left shrinks back to the first rectangle's bounds.
            s.SelectRectangle(new Rectangle(2, 2, 9, 9), SelectionMode.Subtract);
            Assert.Equal(new Rectangle(0, 0, 4, 4), s.Bounds);
            Assert.Equal(0, At(s, 3, 3));
            Assert.Equal(255, At(s, 1, 3));
        }

        [Fact]
        public void ContiguousThenMask()
        {
            var layer = new CompositeLayer(new Rectangle(0, 0, 6, 6));
            layer.Fill(ChannelType.Red, new Rectangle(1, 1, 3, 3), 200);
            var s = new MaskSelection();
            // Flooding from (0,0) with tolerance 10 takes in the ring around the square and stops
            // at the square, whose red differs by 200; (2,4) is just below the square, which ends
            // at row 3.
            s.SelectContiguous(new Point(0, 0), layer.GetCompositeAccessor(), 10, SelectionMode.Default);
            Assert.Equal(255, At(s, 5, 5));
            Assert.Equal(255, At(s, 2, 4));
            Assert.Equal(0, At(s, 2, 2));
            // Adding the red channel as a mask brings in the square that the flood left out.
            s.SelectMask(layer.GetAccessor(ChannelType.Red), SelectionMode.Add);
            Assert.Equal(255, At(s, 2, 2));
        }
    }
}
