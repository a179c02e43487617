/*
 * Reads and writes FGX files through ChunkStream. Read decodes the first chunk as the image header
 * and then dispatches each following chunk by type. Layer headers open layers in ImageBuilder, and
 * channel chunks either fill the next channel of the current layer or are skipped. Metadata chunks
 * are stored under their 4-character key, and any other chunk is skipped and recorded as an
 * unsupported feature. Write emits the header, then for each layer a layer header and four channel
 * chunks in alpha, red, green, blue order, then one chunk per metadata entry.
 */
using System;
using System.IO;
using System.Text;
using Obdania.Codecs.Fgx;
using Obdania.Core;
using Obdania.Core.Accessors;

namespace Obdania.Codecs
{
    /// <summary>
    /// Codec for .fgx file format.
    /// </summary>
    /// <remarks>
    /// FGX format is a simple chunk-based format encoding all relevant bits of information that comprise an image.
    /// All integer values are encoded using little-endian convention.
    /// The structure of FGX file is:
    /// <list type="bullet">
    /// <item>
    /// <term>Header chunk</term>
    /// <description>Image header must be the first chunk in the file.</description>
    /// </item>
    /// <item>
    /// <term>Layer chunks</term>
    /// <description>For each layer:</description>
    /// </item>
    /// <item>
    /// <term>Layer header chunk</term>
    /// <description>Layer header must precede all channel data of the corresponding layer.</description>
    /// </item>
    /// <item>
    /// <term>Channel chunks</term>
    /// <description>There must be exactly one channel chunk for each channel in the layer.
    /// Channel chunks are placed in the order of channels in the layer.</description>
    /// </item>
    /// <item>
    /// <term>Metadata chunks</term>
    /// <description>One chunk per metadata image feature.</description>
    /// </item>
    /// </list>
    /// </remarks>
    public sealed class FgxImageCodec : ImageCodec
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
            ChunkStream cstream = new ChunkStream(stream);

            // Fewer than 8 bytes means not even one chunk header is present.
            if (!cstream.ContainsMoreChunks)
            {
                throw new ImageFormatException("Not a valid Obdania image");
            }

            // The first chunk's type is not checked; its data must form a valid 14-byte image
            // header.
            ChunkHeader chunkHeader = cstream.ReadChunkHeader();
            ImageHeader imageHeader = ImageHeader.FromBytes(cstream.ReadChunkData(chunkHeader));
            ImageBuilder builder = new ImageBuilder(imageHeader);

            while (cstream.ContainsMoreChunks)
            {
                chunkHeader = cstream.ReadChunkHeader();

                switch (chunkHeader.Type)
                {
                    case "FGXL":
                        LayerHeader layerHeader = LayerHeader.FromBytes(cstream.ReadChunkData(chunkHeader));
                        builder.AddLayer(layerHeader);
                        break;

                    case "FGXC":
                        // Null means the current layer's format is unsupported, so the data is
                        // skipped to keep the stream aligned on the next header.
                        Accessor channel = builder.NextChannelAccessor();
                        if (channel != null)
                            cstream.ReadChunkData(chunkHeader, channel);
                        else
                            cstream.SkipChunkData(chunkHeader);
                        break;

                    case "META":
                        // The first 4 bytes are the metadata key and the rest is its payload; for
                        // example, a 20-byte chunk yields a 4-byte key and a 16-byte value.
                        byte[][] meta = cstream.ReadChunkData(chunkHeader, 4, chunkHeader.Length - 4);
                        string metaType = Encoding.ASCII.GetString(meta[0]);
                        builder.AddMetadata(metaType, meta[1]);
                        break;

                    default:
                        cstream.SkipChunkData(chunkHeader);
                        // Unknown chunk types are skipped rather than rejected, so later chunks
                        // can still be read.
                        builder.MarkUnsupportedFeatures();
                        break;
                }
            }

            // Taken before Build, which only appends the last layer and does not change the flags.
            fidelity = builder.Fidelity;
            return builder.Build();
        }

        public override void Write(Image image, Stream stream, out ImageFidelity fidelity)
        {
            ChunkStream cstream = new ChunkStream(stream);
            ImageHeader imageHeader = ImageHeader.FromImage(image);
            cstream.WriteChunk("FGX2", imageHeader.ToBytes());

            foreach (CompositeLayer layer in image.Layers)
            {
                LayerHeader layerHeader = LayerHeader.FromLayer(layer);
                cstream.WriteChunk("FGXL", layerHeader.ToBytes());
                // Four channel chunks are always written, matching the channel count of 4 that
                // LayerHeader.FromLayer declares. A layer without alpha gets a constant 1.0
                // channel, so the reader's alpha-first mapping still lines up.
                cstream.WriteChunk("FGXC", layer.HasAlpha ? layer.GetAccessor(ChannelType.Alpha) : new ConstantAccessor(layer.Bounds, 1.0));
                cstream.WriteChunk("FGXC", layer.GetAccessor(ChannelType.Red));
                cstream.WriteChunk("FGXC", layer.GetAccessor(ChannelType.Green));
                cstream.WriteChunk("FGXC", layer.GetAccessor(ChannelType.Blue));
            }

            foreach (var data in image.Metadata)
            {
                byte[] metaType = Encoding.ASCII.GetBytes(data.Key);

                // Keys must encode to exactly 4 ASCII bytes, because the reader splits META data
                // at byte 4.
                if (metaType.Length != 4)
                {
                    throw new Exception("Invalid metadata type");
                }

                cstream.WriteChunk("META", metaType, data.Value);
            }

            fidelity = ImageFidelity.Full;
        }
    }
}
