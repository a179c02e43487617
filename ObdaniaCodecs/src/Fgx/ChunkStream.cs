/*
 * Reads and writes a sequence of chunks over a stream. Each chunk is an 8-byte header, holding a
 * 4-character ASCII type and a little-endian 32-bit data length, followed by that many data bytes.
 * A caller calls ReadChunkHeader and then exactly one of the ReadChunkData overloads or
 * SkipChunkData, which leaves the stream positioned on the next header. Writers emit header and
 * data together through WriteChunk. The header byte array is shared between reads and writes, so
 * ChunkHeader copies the decoded type and length out before the buffer is reused.
 */
using System;
using System.IO;
using Obdania.Core;

namespace Obdania.Codecs.Fgx
{
    /// <summary>
    /// Holds the type and declared data length of one chunk as decoded from its header. The length
    /// can be negative because GetLong decodes a signed value, so each consumer checks it.
    /// </summary>
    struct ChunkHeader
    {
        readonly string type;
        readonly int length;

        internal ChunkHeader(string type, int length)
        {
            this.type = type;
            this.length = length;
        }

        public string Type
        {
            get { return type; }
        }

        public int Length
        {
            get { return length; }
        }
    }

    sealed class ChunkStream
    {
        const int ChunkHeaderLength = 8;
        const int ChunkTypeLength = 4;

        readonly Stream stream;
        /// <summary>
        /// Scratch buffer reused by ReadChunkHeader and WriteChunkHeader; it holds the last header
        /// read or written.
        /// </summary>
        readonly byte[] headerBytes;

        internal ChunkStream(Stream stream)
        {
            this.stream = stream;
            this.headerBytes = new byte[ChunkHeaderLength];
        }

        /// <summary>
        /// Returns true if the stream contains more chunks, false if it reached its end.
        /// </summary>
        public bool ContainsMoreChunks
        {
            // True while at least one full 8-byte header remains. For example, with Length 100 a
            // header can still start at position 92 but not at 93, so trailing bytes shorter than
            // a header end the reading loop without error.
            get { return stream.Position <= (stream.Length - ChunkHeaderLength); }
        }

        public ChunkHeader ReadChunkHeader()
        {
            if (stream.Read(headerBytes, 0, ChunkHeaderLength) != ChunkHeaderLength)
            {
                throw new EndOfStreamException("Unexpected end of stream");
            }

            // Bytes 0-3 are the type and bytes 4-7 the length; a length with its top bit set
            // decodes as negative.
            string type = headerBytes.GetASCIIString(0, ChunkTypeLength);
            int length = headerBytes.GetLong(ChunkTypeLength);

            return new ChunkHeader(type, length);
        }

        public byte[] ReadChunkData(ChunkHeader chunkHeader)
        {
            return ReadChunkData(chunkHeader.Length);
        }

        /// <summary>
        /// Splits one chunk's data into consecutive blocks. For example, a 10-byte chunk with
        /// lengths 4 and 6 yields a 4-byte array and a 6-byte array. The lengths must sum exactly
        /// to the header's length, so the whole chunk is consumed.
        /// </summary>
        public byte[][] ReadChunkData(ChunkHeader chunkHeader, params int[] blockLengths)
        {
            int totalLength = 0;

            foreach (int length in blockLengths)
            {
                totalLength += length;
            }

            if (totalLength != chunkHeader.Length)
            {
                throw new ArgumentException("Block lengths do not sum up to chunk length");
            }

            int numBlocks = blockLengths.Length;
            byte[][] blocks = new byte[numBlocks][];

            for (int i = 0; i < numBlocks; i++)
            {
                blocks[i] = ReadChunkData(blockLengths[i]);
            }

            return blocks;
        }

        byte[] ReadChunkData(int length)
        {
            if (length < 0)
            {
                throw new ImageFormatException("Invalid chunk length");
            }

            // Checked against the remaining bytes before allocating, so a corrupt large length
            // fails here instead of allocating a huge array.
            if (length > stream.Length - stream.Position)
            {
                throw new EndOfStreamException("Unexpected end of stream");
            }

            byte[] bytes = new byte[length];

            if (stream.Read(bytes, 0, length) != length)
            {
                throw new EndOfStreamException("Unexpected end of stream");
            }

            return bytes;
        }

        /// <summary>
        /// Streams channel data straight into an accessor row by row. The chunk must hold exactly
        /// Width * Height bytes, one byte per pixel, with rows stored top to bottom.
        /// </summary>
        public void ReadChunkData(ChunkHeader chunkHeader, Accessor acc)
        {
            if (chunkHeader.Length != acc.Width * acc.Height)
            {
                throw new ImageFormatException("Invalid channel data");
            }

            // One row buffer is reused for every row.
            byte[] buffer = new byte[acc.Width];

            for (int y = 0; y < acc.Height; y++)
            {
                if (stream.Read(buffer, 0, buffer.Length) < buffer.Length)
                {
                    throw new EndOfStreamException("Unexpected end of stream");
                }

                acc.Write(y, buffer);
            }
        }

        public void SkipChunkData(ChunkHeader chunkHeader)
        {
            if (chunkHeader.Length < 0)
            {
                throw new ImageFormatException("Invalid chunk length");
            }

            // Moves past the data without reading it; a length that reaches beyond the stream end
            // is not checked here.
            stream.Seek(chunkHeader.Length, SeekOrigin.Current);
        }

        /// <summary>
        /// The header length is the sum of all block lengths, and the blocks follow back to back,
        /// so a reader can split them again with ReadChunkData(header, lengths).
        /// </summary>
        public void WriteChunk(string chunkType, params byte[][] blocks)
        {
            int dataLength = 0;

            foreach (byte[] block in blocks)
            {
                dataLength += block.Length;
            }

            WriteChunkHeader(chunkType, dataLength);

            foreach (byte[] block in blocks)
            {
                WriteChunkData(block);
            }
        }

        public void WriteChunk(string chunkType, Accessor acc)
        {
            // The length is Width * Height, matching the check in the reading overload.
            WriteChunkHeader(chunkType, acc.Width * acc.Height);

            byte[] buffer = new byte[acc.Width];

            for (int y = 0; y < acc.Height; y++)
            {
                acc.Read(y, buffer);
                WriteChunkData(buffer);
            }
        }

        void WriteChunkHeader(string chunkType, int dataLength)
        {
            // The type must be exactly four characters so that its ASCII bytes fill header bytes
            // 0-3, one byte per character.
            if (chunkType.Length != ChunkTypeLength)
            {
                throw new ArgumentException("Chunk type must be " + ChunkTypeLength + " characters long");
            }

            headerBytes.SetASCIIString(0, chunkType);
            headerBytes.SetLong(ChunkTypeLength, dataLength);
            stream.Write(headerBytes, 0, ChunkHeaderLength);
        }

        void WriteChunkData(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }
    }
}
