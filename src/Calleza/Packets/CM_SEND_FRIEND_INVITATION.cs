/*
 * Sends the master server one player id, invitedId, as a long. Nothing else travels with the
 * request.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_SEND_FRIEND_INVITATION : MSPacket
    {
        public long invitedId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // This is the only field. It is read before the empty MSPacket base, so
            // WritePacketData must put it first as well.
            invitedId = protocol.ReadLong(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, invitedId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
