/*
 * Serializes one egg: a short egg id, the long id of the eater that laid it, its FishEggType and
 * radius, and its frame motion as start, end and velocity vectors.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// One egg laid by an eater: its id, the eater that laid it, its type and radius, and where
    /// it drifts during a frame.
    /// </summary>
    public class FishEggData : Packet
    {
        /// <summary>
        /// This id is a short, unlike the long eater and coin ids, so egg ids on the wire range
        /// only from -32768 to 32767.
        /// </summary>
        public short FishEggId;
        public long EaterId;
        public FishEggType type;
        public float radius;
        public NetVector2 StartPosition;
        public NetVector2 EndPosition;
        public NetVector2 Velocity;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            FishEggId = protocol.ReadShort(buffer);
            EaterId = protocol.ReadLong(buffer);
            type = (FishEggType)protocol.ReadEnum(buffer, typeof(FishEggType));
            radius = protocol.ReadFloat(buffer);
            StartPosition = NetVector2.Read(protocol, buffer);
            EndPosition = NetVector2.Read(protocol, buffer);
            Velocity = NetVector2.Read(protocol, buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, FishEggId);
            protocol.WriteLong(buffer, EaterId);
            // The type is written as a single byte to match ReadEnum on the read side. A
            // FishEggType value above 255 would not round trip.
            protocol.WriteByte(buffer, (byte)type);
            protocol.WriteFloat(buffer, radius);
            StartPosition.Write(protocol, buffer);
            EndPosition.Write(protocol, buffer);
            Velocity.Write(protocol, buffer);
        }
    }
}
