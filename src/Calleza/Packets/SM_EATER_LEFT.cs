using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// An eater that left the world at a frame because its player left the match.
    /// </summary>
    public class SM_EATER_LEFT : Packet
    {
        public int frame;
        public long eaterId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            eaterId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteLong(buffer, eaterId);
        }
    }
}
