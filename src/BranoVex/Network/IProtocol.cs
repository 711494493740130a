/*
 * Declares a wire-format contract. For each primitive type, and for strings, byte arrays, sbytes
 * and packet ids, a Read method takes a value from a ByteBuffer and a Write method puts one into
 * it, so packet code can handle fields without knowing the encoding. Enums have ReadEnum only,
 * which returns a boxed Enum of the given Type that callers must cast.
 */
using System;
using BranoVex.Network.Buffer;

namespace BranoVex.Network
{
    /// <summary>
    ///     Protocol interface defines the data packing protocol for socket communications.
    /// </summary>
    public interface IProtocol
    {
        int ReadPacketId(ByteBuffer buf);

        void WritePacketId(ByteBuffer buf, int value);

        int GetPacketIdLenght();

        bool ReadBool(ByteBuffer buf);

        void WriteBool(ByteBuffer buf, bool value);

        byte ReadByte(ByteBuffer buf);

        /// <summary>
        /// Takes an int rather than a byte, as WriteShort does, so narrowing is left to each
        /// implementation.
        /// </summary>
        void WriteByte(ByteBuffer buf, int value);

        short ReadShort(ByteBuffer buf);

        void WriteShort(ByteBuffer buf, int value);

        int ReadInt(ByteBuffer buf);

        void WriteInt(ByteBuffer buf, int value);

        long ReadLong(ByteBuffer buf);

        void WriteLong(ByteBuffer buf, long value);

        float ReadFloat(ByteBuffer buf);

        void WriteFloat(ByteBuffer buf, float value);

        double ReadDouble(ByteBuffer buf);

        void WriteDouble(ByteBuffer buf, double value);

        string ReadString(ByteBuffer buf);

        void WriteString(ByteBuffer buf, string value);

        byte[] ReadBytes(ByteBuffer buf);

        void WriteBytes(ByteBuffer buf, byte[] value);

        Enum ReadEnum(ByteBuffer buf, Type enumType);

        sbyte ReadSByte(ByteBuffer buf);

        void WriteSByte(ByteBuffer buf, sbyte value);
    }

}
