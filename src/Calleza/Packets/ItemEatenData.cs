using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// An eater taking a food pellet, a coin or an egg during a frame: the eater's id and the
    /// item's id.
    /// </summary>
    public class ItemEatenData : Packet
    {
        public long eaterId;
        public long itemId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            eaterId = protocol.ReadLong(buffer);
            itemId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, eaterId);
            protocol.WriteLong(buffer, itemId);
        }
    }
}
