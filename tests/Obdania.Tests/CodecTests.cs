/*
 * Writes images to a memory stream with each codec and reads them back, then compares pixels
 * channel by channel within a tolerance set for each format. It also checks that FGX keeps layers,
 * layer settings and metadata, skips a layer with an unsupported channel count, and that files
 * with one spoilt byte throw ImageFormatException. Pattern builds the sample layers. Pixels
 * flattens any layer into one array in channel order, and FilterTests uses it too.
 */
using System;
using System.IO;
using Obdania.Codecs;
using Obdania.Core;
using Obdania.Gdi.Codecs;
using Xunit;

namespace Obdania.Tests
{
    public class CodecTests
    {
        /// <summary>
        /// Red and blue ramp opposite ways across, green down, so a swapped or shifted channel
        /// shows; alpha, when asked for, alternates 128 and 255.
        /// </summary>
        internal static CompositeLayer Pattern(Rectangle r, bool alpha)
        {
            var builder = new CompositeLayerBuilder(r, alpha);
            var acc = builder.GetCompositeAccessor();
            var channels = new[] { acc.Red, acc.Green, acc.Blue, acc.Alpha };
            var row = new byte[r.Width];
            // Channels are filled one at a time, row by row; the alpha slot is written only when
            // the builder was asked for alpha.
            for (int c = 0; c < (alpha ? 4 : 3); c++)
            {
                for (int y = 0; y < r.Height; y++)
                {
                    for (int x = 0; x < r.Width; x++)
                    {
                        // For the 15x6 rectangles used here every value fits a byte: red runs 0 to
                        // 238 across, green 0 to 255 down, blue 255 down to 17, and alpha is 128
                        // where x + y is even and 255 where it is odd.
                        row[x] = (byte)(c == 0 ? 17 * x : c == 1 ? 51 * y : c == 2 ? 255 - 17 * x : (x + y) % 2 * 127 + 128);
                    }
                    channels[c].Write(y, row);
                }
            }
            return builder.Build();
        }

        /// <summary>
        /// Every red row, then green, blue and alpha (zeros when the layer has none).
        /// </summary>
        internal static byte[] Pixels(Layer layer)
        {
            // Assumes every layer passed in is a CompositeLayer; channel c starts at offset c *
            // Width * Height in the result.
            var acc = ((CompositeLayer)layer).GetCompositeAccessor();
            var all = new byte[4 * acc.Width * acc.Height];
            var row = new byte[acc.Width];
            int i = 0;
            foreach (var channel in new[] { acc.Red, acc.Green, acc.Blue, acc.Alpha })
            {
                // A null channel skips its loop, and alpha is last in the list, so a layer without
                // alpha leaves the final quarter zero.
                for (int y = 0; channel != null && y < acc.Height; y++, i += row.Length)
                {
                    channel.Read(y, row);
                    row.CopyTo(all, i);
                }
            }
            return all;
        }

        private static Image RoundTrip(ImageCodec codec, Image image)
        {
            var stream = new MemoryStream();
            codec.Write(image, stream);
            // Rewinds the stream so that Read starts at the first byte Write produced.
            stream.Position = 0;
            return codec.Read(stream);
        }

        /// <summary>
        /// GIF keeps 5 bits per channel; JPEG only comes close.
        /// </summary>
        [Theory]
        [InlineData(typeof(PcxImageCodec), false, 0)]
        [InlineData(typeof(BmpImageCodec), false, 0)]
        [InlineData(typeof(PngImageCodec), true, 0)]
        [InlineData(typeof(TiffImageCodec), true, 0)]
        [InlineData(typeof(GifImageCodec), false, 7)]
        [InlineData(typeof(JpegImageCodec), false, 48)]
        public void ReadsBackWhatItWrote(Type codecType, bool alpha, int tolerance)
        {
            var layer = Pattern(new Rectangle(0, 0, 15, 6), alpha);
            var read = RoundTrip((ImageCodec)Activator.CreateInstance(codecType), new Image(layer));
            Assert.Equal(new Size(15, 6), read.Size);
            byte[] expected = Pixels(layer), actual = Pixels(read.Layers[0]);
            // Without alpha only the first three quarters are compared: 270 of the 360 bytes for
            // 15x6.
            for (int i = 0; i < (alpha ? 4 : 3) * expected.Length / 4; i++)
            {
                // The difference is taken as an int, so errors in either direction are bounded by
                // the same tolerance.
                Assert.InRange(actual[i] - expected[i], -tolerance, tolerance);
            }
        }

        [Fact]
        public void FgxKeepsLayersAndMetadata()
        {
            var image = new Image(15, 6);
            image.Layers.Add(Pattern(new Rectangle(0, 0, 15, 6), true));
            var top = Pattern(new Rectangle(3, 2, 4, 3), true);
            top.Name = "Top";
            top.Opacity = 0.5;
            top.Visible = false;
            image.Layers.Add(top);
            image.Metadata["EXIF"] = new byte[] { 1, 2, 3 };

            var read = RoundTrip(new FgxImageCodec(), image);

            Assert.Equal(2, read.Layers.Count);
            Assert.Equal(Pixels(image.Layers[0]), Pixels(read.Layers[0]));
            Assert.Equal(Pixels(top), Pixels(read.Layers[1]));
            Assert.Equal(top.Bounds, read.Layers[1].Bounds);
            Assert.Equal("Top", read.Layers[1].Name);
            // Compared to two decimal places, so the opacity may be rounded when stored.
            Assert.Equal(0.5, read.Layers[1].Opacity, 2);
            Assert.False(read.Layers[1].Visible);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.Metadata["EXIF"]);
        }

        /// <summary>
        /// The first of two layers given a channel count FGX doesn't support: its channels are
        /// skipped, and the other layer is read.
        /// </summary>
        [Fact]
        public void FgxSkipsALayerInAnUnsupportedFormat()
        {
            var image = new Image(15, 6);
            image.Layers.Add(Pattern(new Rectangle(0, 0, 15, 6), true));
            image.Layers.Add(Pattern(new Rectangle(3, 2, 4, 3), true));
            var stream = new MemoryStream();
            new FgxImageCodec().Write(image, stream);
            byte[] bytes = stream.ToArray();
            // ASCII decoding maps each byte to one char, so the string index of the first "FGXL"
            // is also its byte offset, and the overwritten byte falls within the first layer.
            bytes[System.Text.Encoding.ASCII.GetString(bytes).IndexOf("FGXL") + 8 + 17] = 2;

            ImageFidelity fidelity;
            var read = new FgxImageCodec().Read(new MemoryStream(bytes), out fidelity);
            Assert.Equal(ImageFidelity.UnsupportedFeatures, fidelity);
            Assert.Single(read.Layers);
            // The layer left is the second one written, so its pixels must match image.Layers[1].
            Assert.Equal(Pixels(image.Layers[1]), Pixels(read.Layers[0]));
        }

        /// <summary>
        /// A written file with one byte spoilt: the FGX header chunk's length, the PCX maker byte,
        /// and the first PCX run, made longer than its line.
        /// </summary>
        [Theory]
        [InlineData(typeof(FgxImageCodec), 4, 13)]
        [InlineData(typeof(PcxImageCodec), 0, 0)]
        [InlineData(typeof(PcxImageCodec), 128, 0xff)]
        public void RefusesMalformedFile(Type codecType, int offset, byte value)
        {
            var codec = (ImageCodec)Activator.CreateInstance(codecType);
            var stream = new MemoryStream();
            codec.Write(new Image(Pattern(new Rectangle(0, 0, 15, 6), true)), stream);
            byte[] bytes = stream.ToArray();
            // Overwrites the single byte named by the InlineData row, then expects Read to refuse
            // the file.
            bytes[offset] = value;
            Assert.Throws<ImageFormatException>(() => codec.Read(new MemoryStream(bytes)));
        }
    }
}
