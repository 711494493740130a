/*
 * Answers a friend invitation: the inviter's id goes out as a long, then one bool, where true
 * accepts and false declines.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_FRIEND_INVITATION_RESPONSE : MSPacket
    {
        public long inviterId;
        public bool accept;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            inviterId = protocol.ReadLong(buffer);
            accept = protocol.ReadBool(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, inviterId);
            protocol.WriteBool(buffer, accept);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
