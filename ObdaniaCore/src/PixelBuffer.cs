/*
 * Owns a flat byte array of pixels with a one-way freeze flag. Reads always work, while Write and
 * WriteScattered throw once the buffer is frozen. Copies can be contiguous or strided, and Clone
 * makes an independent copy of the bytes that starts unfrozen.
 */
using System;

namespace Obdania.Core
{
    /** A byte buffer that stores pixel data */
    internal class PixelBuffer : ICloneable
    {
        private readonly byte[] buffer;
        private bool frozen;

        internal PixelBuffer(int length)
        {
            buffer = new byte[length];
            frozen = false;
        }

        private PixelBuffer(PixelBuffer other)
        {
            buffer = (byte[]) other.buffer.Clone();
            // A clone starts writable even when the original is frozen, which is what lets
            // Channel.Clone give editable pixels.
            frozen = false;
        }

        public PixelBuffer Clone()
        {
            return new PixelBuffer(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public bool IsFrozen
        {
            get { return frozen; }
        }

        public void Freeze()
        {
            // Freezing is permanent, because nothing here sets the flag back.
            frozen = true;
        }

        public void Read(byte[] buffer, int offset, int length)
        {
            // Copies length bytes, starting at offset, into the start of the caller's buffer.
            Array.Copy(this.buffer, offset, buffer, 0, length);
        }

        public void Write(byte[] buffer, int offset, int length)
        {
            // The frozen check runs first, so a refused write leaves the buffer unchanged.
            ThrowIfFrozen();
            Array.Copy(buffer, 0, this.buffer, offset, length);
        }

        public void ReadScattered(byte[] buffer, int offset, int length, int skip)
        {
            for (int i = 0; i < length; ++i)
            {
                // Element i comes from offset + i*skip, so offset 1 with skip 3 reads positions 1,
                // 4 and 7.
                buffer[i] = this.buffer[offset + i * skip];
            }
        }

        public void WriteScattered(byte[] buffer, int offset, int length, int skip)
        {
            ThrowIfFrozen();
            for (int i = 0; i < length; ++i)
            {
                this.buffer[offset + i * skip] = buffer[i];
            }
        }

        private void ThrowIfFrozen()
        {
            if (frozen)
            {
                throw new InvalidOperationException("Cannot write to frozen pixel buffer");
            }
        }
    }
}
