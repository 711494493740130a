using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// One coin of the match world: its id, its type (the number of coins it is worth), its
    /// radius and where it drifts during a frame.
    /// </summary>
    public class CoinData : Packet
    {
        public long CoinId;
        public sbyte type;
        public float radius;
        public NetVector2 StartPosition;
        public NetVector2 EndPosition;
        public NetVector2 Velocity;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            CoinId = protocol.ReadLong(buffer);
            type = protocol.ReadSByte(buffer);
            radius = protocol.ReadFloat(buffer);
            StartPosition = NetVector2.Read(protocol, buffer);
            EndPosition = NetVector2.Read(protocol, buffer);
            Velocity = NetVector2.Read(protocol, buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, CoinId);
            protocol.WriteSByte(buffer, type);
            protocol.WriteFloat(buffer, radius);
            StartPosition.Write(protocol, buffer);
            EndPosition.Write(protocol, buffer);
            Velocity.Write(protocol, buffer);
        }
    }
}
