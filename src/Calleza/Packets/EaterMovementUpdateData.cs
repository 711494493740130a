/*
 * Encodes one eater's motion for a frame. It sends the eater's id, its start and end positions and
 * its velocity as inline float pairs through NetVector2, then its food count as a short.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Where one eater moves during a frame. EaterData adds its fields in front of these on the
    /// wire.
    /// </summary>
    public class EaterMovementUpdateData : Packet
    {
        public long EaterId;
        public NetVector2 StartPosition;
        public NetVector2 EndPosition;
        public NetVector2 Velocity;
        public short FoodCount;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Each NetVector2 takes two floats, X then Y, read straight from the buffer with no
            // nested packet header. The write side emits the same sequence.
            EaterId = protocol.ReadLong(buffer);
            StartPosition = NetVector2.Read(protocol, buffer);
            EndPosition = NetVector2.Read(protocol, buffer);
            Velocity = NetVector2.Read(protocol, buffer);
            FoodCount = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, EaterId);
            StartPosition.Write(protocol, buffer);
            EndPosition.Write(protocol, buffer);
            Velocity.Write(protocol, buffer);
            protocol.WriteShort(buffer, FoodCount);
        }
    }
}
