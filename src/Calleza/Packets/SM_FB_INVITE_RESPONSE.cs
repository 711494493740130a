/*
 * Carries a chip reward as one int, the whole payload, read and written through the protocol with
 * no other fields.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FB_INVITE_RESPONSE : Packet
    {
        public int chipsReward;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            chipsReward = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, chipsReward);
        }
    }
}
