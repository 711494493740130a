/*
 * Reads and writes the primitive values that packets serialize, with each Read taking back exactly
 * the bytes its matching Write puts through the ByteBuffer's get and put calls. The packet id
 * width is chosen once, in the constructor, and the three id methods all switch on it, so both
 * ends must agree on it. Strings go through the byte-array path, so null and length handling live
 * only in ReadBytes and WriteBytes.
 */
using System;
using System.Text;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace BranoVex.Network
{
    /// <summary>
    /// The wire format: big-endian numbers, one byte for bools, sbytes and enums, strings and byte
    /// arrays as a short length (-1 for null) and their bytes (UTF-8 for strings).
    /// </summary>
    public class DefaultProtocol : IProtocol
    {
        private readonly PacketIdType packetIdType;

        public DefaultProtocol(PacketIdType packetIdType)
        {
            this.packetIdType = packetIdType;
        }

        public int ReadPacketId(ByteBuffer buf)
        {
            switch (packetIdType)
            {
                case PacketIdType.BYTE:
                    // One unsigned byte, so ids read as 0..255.
                    return buf.get();
                case PacketIdType.SHORT:
                    // The ushort cast makes a 2-byte id read back as 0..65535: bytes FF FE give
                    // 65534, not -2.
                    return (ushort)buf.getShort();
                // Any PacketIdType other than BYTE and SHORT falls here, as a 4-byte signed int.
                default:
                    return buf.getInt();
            }
        }

        public void WritePacketId(ByteBuffer buf, int value)
        {
            switch (packetIdType)
            {
                case PacketIdType.BYTE:
                    // Only the low 8 bits are kept: an id of 300 is written as 44 (300 - 256).
                    buf.put((byte)value);
                    break;
                case PacketIdType.SHORT:
                    // Ids above 32767 wrap to a negative short, which the ushort cast in
                    // ReadPacketId undoes.
                    buf.putShort((short)value);
                    break;
                default:
                    buf.putInt(value);
                    break;
            }
        }

        /// <summary>
        /// Byte width of one packet id, matching what WritePacketId writes for the same id type.
        /// </summary>
        public int GetPacketIdLenght()
        {
            switch (packetIdType)
            {
                case PacketIdType.BYTE:
                    return 1;
                case PacketIdType.SHORT:
                    return 2;
                default:
                    return 4;
            }
        }

        public bool ReadBool(ByteBuffer buf)
        {
            // Any nonzero byte reads as true, while WriteBool writes only 0 or 1.
            return buf.get() != 0;
        }

        public void WriteBool(ByteBuffer buf, bool value)
        {
            buf.put((byte)(value ? 1 : 0));
        }

        public byte ReadByte(ByteBuffer buf)
        {
            return buf.get();
        }

        public void WriteByte(ByteBuffer buf, int value)
        {
            // Takes an int but keeps only its low byte, as WriteShort keeps only its low 16 bits.
            buf.put((byte)value);
        }

        public short ReadShort(ByteBuffer buf)
        {
            return buf.getShort();
        }

        public void WriteShort(ByteBuffer buf, int value)
        {
            buf.putShort((short)value);
        }

        public int ReadInt(ByteBuffer buf)
        {
            return buf.getInt();
        }

        public void WriteInt(ByteBuffer buf, int value)
        {
            buf.putInt(value);
        }

        public long ReadLong(ByteBuffer buf)
        {
            return buf.getLong();
        }

        public void WriteLong(ByteBuffer buf, long value)
        {
            buf.putLong(value);
        }

        public float ReadFloat(ByteBuffer buf)
        {
            return buf.getFloat();
        }

        public void WriteFloat(ByteBuffer buf, float value)
        {
            buf.putFloat(value);
        }

        public double ReadDouble(ByteBuffer buf)
        {
            return buf.getDouble();
        }

        public void WriteDouble(ByteBuffer buf, double value)
        {
            buf.putDouble(value);
        }

        public string ReadString(ByteBuffer buf)
        {
            var bytes = ReadBytes(buf);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public void WriteString(ByteBuffer buf, string value)
        {
            // The length prefix counts UTF-8 bytes, not characters: "é" takes 2 bytes. A null
            // string becomes null bytes and reads back as null.
            WriteBytes(buf, value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public byte[] ReadBytes(ByteBuffer buf)
        {
            // The signed short allows at most 32767 bytes; any negative length reads as null.
            int length = buf.getShort();
            if (length < 0)
            {
                return null;
            }
            var bytes = new byte[length];
            // A zero length gives an empty array, not null.
            buf.get(bytes);
            return bytes;
        }

        public void WriteBytes(ByteBuffer buf, byte[] value)
        {
            if (value == null)
            {
                buf.putShort(-1);
                return;
            }
            // The length goes first, so ReadBytes knows how many bytes follow; an empty array
            // writes 0 and no bytes.
            buf.putShort((short)value.Length);
            buf.put(value);
        }

        public Enum ReadEnum(ByteBuffer buf, Type enumType)
        {
            // The enum is one unsigned byte, so only underlying values 0..255 come back through
            // Enum.ToObject.
            return (Enum)Enum.ToObject(enumType, buf.get());
        }

        public sbyte ReadSByte(ByteBuffer buf)
        {
            // Reinterprets the byte's bits: 0xFF reads as -1.
            return (sbyte)buf.get();
        }

        public void WriteSByte(ByteBuffer buf, sbyte value)
        {
            // -1 is written as 0xFF, which ReadSByte turns back into -1.
            buf.put((byte)value);
        }
    }
}
