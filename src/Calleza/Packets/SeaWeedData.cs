using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// One sea weed of the match world: its id, radius and position. Sea weed does not move.
    /// </summary>
    public class SeaWeedData : Packet
    {
        public short SeaWeedId;
        public float radius;
        public NetVector2 Position;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            SeaWeedId = protocol.ReadShort(buffer);
            radius = protocol.ReadFloat(buffer);
            Position = NetVector2.Read(protocol, buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, SeaWeedId);
            protocol.WriteFloat(buffer, radius);
            Position.Write(protocol, buffer);
        }
    }
}
