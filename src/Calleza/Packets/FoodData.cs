using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// One food pellet of the match world: its id and where it lies. Food does not move.
    /// </summary>
    public class FoodData : Packet
    {
        public short FoodId;
        public NetVector2 Position;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            FoodId = protocol.ReadShort(buffer);
            Position = NetVector2.Read(protocol, buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, FoodId);
            Position.Write(protocol, buffer);
        }
    }
}
