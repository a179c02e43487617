/*
 * Checks that filters change exactly the selected pixels, and that auto exposure leaves a flat
 * gray layer unchanged. Layers are read back with CodecTests.Pixels and ellipse selections with
 * MaskSelectionTests.At.
 */
using System;
using Obdania.Core;
using Obdania.Filters;
using Xunit;

namespace Obdania.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// Filters an 8x8 black and white checkerboard in place, as Layer.Apply does, and checks
        /// that exactly the pixels the selection holds have changed.
        /// </summary>
        private static void AssertChangesOnly(Filter filter, Selection selection, Func<int, int, bool> selected)
        {
            var layer = new CompositeLayer(new Rectangle(0, 0, 8, 8));
            // Each i picks channel i / 64, row i / 8 % 8 and column i % 8 + row parity; i = 8
            // gives row 1, column 1. Every other pixel is set to white in all three channels,
            // which makes a black and white checkerboard.
            for (int i = 0; i < 3 * 64; i += 2)
            {
                layer.Fill((ChannelType)(i / 64), new Rectangle(i % 8 + i / 8 % 2, i / 8 % 8, 1, 1), 255);
            }
            byte[] before = CodecTests.Pixels(layer);
            FilterService.Instance.ApplyFilter(filter, layer, layer, selection, ChannelSet.RGB);
            byte[] after = CodecTests.Pixels(layer);
            // Byte i holds channel i / 64 at (i % 8, i / 8 % 8); each pixel must change if and
            // only if it is selected.
            for (int i = 0; i < 3 * 64; i++)
            {
                Assert.True(selected(i % 8, i / 8 % 8) == (after[i] != before[i]), "pixel " + i);
            }
        }

        [Fact]
        public void InvertChangesOnlyTheEllipse()
        {
            var selection = new MaskSelection();
            selection.SelectEllipse(new Rectangle(1, 1, 6, 6), SelectionMode.Default);
            // A pixel counts as selected wherever its mask byte is nonzero, including partly
            // covered edge pixels.
            AssertChangesOnly(new InvertFilter(), selection, (x, y) => MaskSelectionTests.At(selection, x, y) != 0);
        }

        [Fact]
        public void AutoExposureLeavesAUniformLayerAsItIs()
        {
            var layer = new CompositeLayer(new Rectangle(0, 0, 8, 8));
            foreach (ChannelType channel in new[] { ChannelType.Red, ChannelType.Green, ChannelType.Blue })
                layer.Fill(channel, layer.Bounds, 128);
            byte[] before = CodecTests.Pixels(layer);
            // Every pixel equals 128 in each color channel, so the layer has no range to stretch.
            layer.Apply(new AutoExposureFilter(), new RectangularSelection(layer.Bounds));
            Assert.Equal(before, CodecTests.Pixels(layer));
        }

        [Fact]
        public void BlurChangesOnlyTheRectangle()
        {
            var rect = new Rectangle(2, 1, 4, 5);
            // On a checkerboard every pixel differs from its neighbours, so a radius 1 blur
            // changes each pixel inside the rectangle.
            AssertChangesOnly(new BoxBlurFilter(1), new RectangularSelection(rect), (x, y) => rect.Contains(new Point(x, y)));
        }
    }
}
