using BranoVex.Network.Buffer;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// A message of the binary protocol. A subclass reads and writes its own fields in the same
    /// order; the id is written apart from them, by the connection or by WritePacketBody.
    /// </summary>
    public abstract class Packet
    {
        public PacketId PacketId { get; private set; }

        public void SetPacketId(PacketId packetId)
        {
            PacketId = packetId;
        }

        protected abstract void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);

        protected abstract void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf);

        /// <summary>
        /// Reads the fields only: the id is already read.
        /// </summary>
        public void ReadPacket(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            ReadPacketData(protocol, buffer, pf);
        }

        /// <summary>
        /// Writes the fields only: the id is already written.
        /// </summary>
        public void WritePacket(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            WritePacketData(protocol, buffer, pf);
        }

        /// <summary>
        /// Writes a nested packet: its id and fields, then fills the short placeholder that the
        /// caller wrote just before with their length.
        /// </summary>
        public void WritePacketBody(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            var start = buffer.Position;
            protocol.WritePacketId(buffer, PacketId.Id);
            WritePacketData(protocol, buffer, pf);
            var end = buffer.Position;
            buffer.position(start - 2);
            protocol.WriteShort(buffer, end - start);
            buffer.position(end);
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
