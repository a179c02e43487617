/*
 * Reads PCX images row by row: the header supplies the bounds and a pixel decoder, then each row
 * is run-length decoded and mapped into the RGB channels of a single layer without alpha. Writing
 * renders the image into one composite layer and writes it as 8-bit three-plane RGB.
 */
using System.IO;
using Obdania.Codecs.Pcx;
using Obdania.Core;

namespace Obdania.Codecs
{
    /// <summary>
    /// Codec for PCX image files.
    /// </summary>
    /// <remarks>
    /// Currently supports reading and writing of P5D (8 bpp 3-plane composite RGB format).
    /// </remarks>
    [PluginAuthor("Alex Sample")]
    [PluginName("PCX Image Codec")]
    [PluginVersion("1.0")]
    public sealed class PcxImageCodec : ImageCodec
    {
        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override Image Read(Stream stream, out ImageFidelity fidelity)
        {
            PcxHeader header = PcxHeader.FromStream(stream);
            // False, so PCX layers are built without an alpha channel.
            CompositeLayerBuilder builder = new CompositeLayerBuilder(header.Bounds, false);
            CompositeAccessor acc = builder.GetCompositeAccessor();
            PcxDecoder decoder = new PcxDecoder(stream);
            PixelDecoder pdecoder = header.CreatePixelDecoder(acc);
            // One buffer holds all planes of a row and is reused for every row.
            byte[] buffer = new byte[header.ScanlineLength];

            for (int y = 0; y < acc.Height; y++)
            {
                decoder.DecodeScanline(buffer);
                pdecoder.Decode(y, buffer);
            }

            fidelity = ImageFidelity.Full;
            return new Image(builder.Build());
        }

        public override void Write(Image image, Stream stream, out ImageFidelity fidelity)
        {
            CompositeLayer layer = new CompositeLayer(image.Bounds);
            // The image is rendered into one layer covering its bounds, since only that single
            // layer is written.
            image.Render(layer);

            PcxHeader header = PcxHeader.FromLayer(layer);
            header.Write(stream);

            CompositeAccessor acc = layer.GetCompositeAccessor();

            PcxEncoder encoder = new PcxEncoder(stream);
            PixelEncoder pencoder = new RgbPixelEncoder(acc);
            byte[] buffer = new byte[header.ScanlineLength];

            for (int y = 0; y < acc.Height; y++)
            {
                pencoder.Encode(y, buffer);
                encoder.EncodeScanline(buffer);
            }

            // Always reported, because only the rendered red, green and blue data is written, with
            // no separate layers, alpha or metadata.
            fidelity = ImageFidelity.UnsupportedFeatures;
        }
    }
}
