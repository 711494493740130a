using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// A trapped eater freed at a frame; the sea weed that held it is used up.
    /// </summary>
    public class SM_RESUME_MOVEMENT : Packet
    {
        public int frame;
        public long eaterId;
        public short seaWeedId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            eaterId = protocol.ReadLong(buffer);
            seaWeedId = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            protocol.WriteLong(buffer, eaterId);
            protocol.WriteShort(buffer, seaWeedId);
        }
    }
}
