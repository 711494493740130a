using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// An eater caught by a sea weed at a frame; it cannot move until SM_RESUME_MOVEMENT.
    /// </summary>
    public class SM_EATER_TRAPPED : Packet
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
