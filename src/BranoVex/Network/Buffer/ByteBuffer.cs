/*
 * Implements a byte buffer over an array slice with cursors: each relative get or put first checks
 * the bytes left between position and limit, advances position, then touches hb at offset plus the
 * old position. Limit stays within 0..Capacity and position within 0..limit, and moving one cursor
 * clamps the position or discards the mark. Multi-byte values are built byte by byte in the chosen
 * order; float and double travel as their raw bit patterns.
 */
using System;
using BranoVex.Network.Buffer.Exception;
using CalvoTra.UnityCommons.Network.Exception;

namespace BranoVex.Network.Buffer
{
    /// <summary>
    /// A byte buffer with position, limit, mark and capacity as in Java NIO: relative reads and
    /// writes move the position and may not pass the limit. Multi-byte values are big-endian
    /// unless order says otherwise.
    /// </summary>
    public abstract class ByteBuffer
    {
        /// <summary>
        /// Backing array; array() returns it as is, so writes through it show in the buffer.
        /// </summary>
        protected byte[] hb;
        /// <summary>
        /// Array index of position 0; every access adds it.
        /// </summary>
        protected int offset;
        private int position_;
        private int limit_;
        /// <summary>
        /// -1 means no mark; reset() then throws.
        /// </summary>
        private int mark_ = -1;
        private ByteOrder order_ = ByteOrder.BIG_ENDIAN;

        /// <summary>
        /// Capacity is assigned before Limit because the Limit setter rejects any limit above
        /// Capacity, which is still 0 beforehand; position is stored without a range check.
        /// </summary>
        protected ByteBuffer(byte[] hb, int offset, int position, int limit, int capacity)
        {
            this.hb = hb;
            this.offset = offset;
            Capacity = capacity;
            Limit = limit;
            position_ = position;
        }

        public static ByteBuffer allocate(int capacity)
        {
            if (capacity < 0)
                throw new IllegalArgumentException("Negative capacity: " + capacity);
            return new HeapByteBuffer(new byte[capacity], 0, capacity);
        }

        public static ByteBuffer wrap(byte[] array)
        {
            return wrap(array, 0, array.Length);
        }

        public static ByteBuffer wrap(byte[] array, int offset, int length)
        {
            return new HeapByteBuffer(array, offset, length);
        }

        public int Capacity { get; set; }

        public int Position
        {
            get { return position_; }
        }

        public ByteBuffer position(int newPosition)
        {
            // Valid range is 0 to limit inclusive; a mark past the new position is dropped.
            if (newPosition > limit_ || newPosition < 0)
                throw new IllegalArgumentException("Bad position " + newPosition + " (limit " + limit_ + ")");
            position_ = newPosition;
            if (mark_ > position_)
                mark_ = -1;
            return this;
        }

        public int Limit
        {
            get { return limit_; }
            set { limit(value); }
        }

        public ByteBuffer limit(int newLimit)
        {
            // Valid range is 0 to Capacity; a position past the new limit is pulled back to it,
            // and a mark past it is dropped.
            if (newLimit > Capacity || newLimit < 0)
                throw new IllegalArgumentException("Bad limit " + newLimit + " (capacity " + Capacity + ")");
            limit_ = newLimit;
            if (position_ > limit_)
                position_ = limit_;
            if (mark_ > limit_)
                mark_ = -1;
            return this;
        }

        public ByteBuffer mark()
        {
            mark_ = position_;
            return this;
        }

        public ByteBuffer reset()
        {
            if (mark_ < 0)
                throw new InvalidMarkException();
            position_ = mark_;
            return this;
        }

        public ByteBuffer clear()
        {
            position_ = 0;
            limit_ = Capacity;
            mark_ = -1;
            return this;
        }

        /// <summary>
        /// Turns written data into readable data: after putting 10 bytes from position 0, the limit
        /// becomes 10 and reading starts at 0.
        /// </summary>
        public ByteBuffer flip()
        {
            limit_ = position_;
            position_ = 0;
            mark_ = -1;
            return this;
        }

        public ByteBuffer rewind()
        {
            position_ = 0;
            mark_ = -1;
            return this;
        }

        public int remaining()
        {
            return limit_ - position_;
        }

        public bool hasRemaining()
        {
            return position_ < limit_;
        }

        public ByteOrder order()
        {
            return order_;
        }

        public ByteBuffer order(ByteOrder byteOrder)
        {
            // Affects only gets and puts of two or more bytes made after this call.
            order_ = byteOrder;
            return this;
        }

        public byte[] array()
        {
            return hb;
        }

        public int arrayOffset()
        {
            return offset;
        }

        /// <summary>
        /// Moves the bytes between position and limit to the start, then readies the buffer for
        /// more writing after them.
        /// </summary>
        public ByteBuffer compact()
        {
            // Example: limit 10 and position 6 move the 4 unread bytes to the start, leaving
            // position 4 and limit Capacity; Array.Copy handles the overlapping ranges.
            var n = remaining();
            Array.Copy(hb, offset + position_, hb, offset, n);
            position_ = n;
            limit_ = Capacity;
            mark_ = -1;
            return this;
        }

        /// <summary>
        /// Checks room, advances position by n and returns the absolute array index of the first
        /// byte; on underflow nothing moves.
        /// </summary>
        private int NextGet(int n)
        {
            if (limit_ - position_ < n)
                throw new BufferUnderflowException();
            var p = position_;
            position_ += n;
            return offset + p;
        }

        /// <summary>
        /// Same as NextGet for writing; overflow throws before anything is written.
        /// </summary>
        private int NextPut(int n)
        {
            if (limit_ - position_ < n)
                throw new BufferOverflowException();
            var p = position_;
            position_ += n;
            return offset + p;
        }

        /// <summary>
        /// Shifts bytes in most significant first, taking them in reverse for any order other than
        /// big-endian; bytes are unsigned, so no sign spreads. Callers narrow the result:
        /// big-endian FF FE reads as 65534, and getShort casts it to -2.
        /// </summary>
        private long ReadBits(int at, int n)
        {
            long v = 0;
            for (var i = 0; i < n; i++)
            {
                var b = hb[order_ == ByteOrder.BIG_ENDIAN ? at + i : at + n - 1 - i];
                v = (v << 8) | b;
            }
            return v;
        }

        /// <summary>
        /// Stores the low byte of v in the last slot and shifts right, so big-endian putInt(258)
        /// writes 00 00 01 02 and the reversed order 02 01 00 00.
        /// </summary>
        private void WriteBits(int at, int n, long v)
        {
            for (var i = n - 1; i >= 0; i--)
            {
                hb[order_ == ByteOrder.BIG_ENDIAN ? at + i : at + n - 1 - i] = (byte)v;
                v >>= 8;
            }
        }

        public byte get()
        {
            return hb[NextGet(1)];
        }

        public ByteBuffer get(byte[] dst)
        {
            return get(dst, 0, dst.Length);
        }

        public ByteBuffer get(byte[] dst, int dstOffset, int length)
        {
            // NextGet runs before the copy, so an underflow leaves position unchanged and dst
            // untouched.
            Array.Copy(hb, NextGet(length), dst, dstOffset, length);
            return this;
        }

        public short getShort()
        {
            return (short)ReadBits(NextGet(2), 2);
        }

        public int getInt()
        {
            return (int)ReadBits(NextGet(4), 4);
        }

        public long getLong()
        {
            return ReadBits(NextGet(8), 8);
        }

        public float getFloat()
        {
            // Reinterprets the int's bits as an IEEE 754 single, so byte order applies to the
            // float as a whole.
            return BitConverter.Int32BitsToSingle(getInt());
        }

        public double getDouble()
        {
            return BitConverter.Int64BitsToDouble(getLong());
        }

        public ByteBuffer put(byte value)
        {
            hb[NextPut(1)] = value;
            return this;
        }

        public ByteBuffer put(byte[] src)
        {
            return put(src, 0, src.Length);
        }

        public ByteBuffer put(byte[] src, int srcOffset, int length)
        {
            // Room is checked before copying, so an overflow writes nothing and keeps position.
            Array.Copy(src, srcOffset, hb, NextPut(length), length);
            return this;
        }

        public ByteBuffer putShort(short value)
        {
            WriteBits(NextPut(2), 2, value);
            return this;
        }

        public ByteBuffer putInt(int value)
        {
            WriteBits(NextPut(4), 4, value);
            return this;
        }

        public ByteBuffer putLong(long value)
        {
            WriteBits(NextPut(8), 8, value);
            return this;
        }

        public ByteBuffer putFloat(float value)
        {
            return putInt(BitConverter.SingleToInt32Bits(value));
        }

        public ByteBuffer putDouble(double value)
        {
            return putLong(BitConverter.DoubleToInt64Bits(value));
        }
    }
}
