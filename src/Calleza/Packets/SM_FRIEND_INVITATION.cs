/*
 * Carries one nested FriendDataBasePD record behind a short length prefix. Reading uses that
 * prefix to find the end of the record. Writing puts a short in the same slot, then stamps the
 * record with the id the factory returns for it and writes its body.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FRIEND_INVITATION : Packet
    {
        public FriendDataBasePD inviterData;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int inviterDataLen = protocol.ReadShort(buffer);
            int inviterDataStart = buffer.Position;
            inviterData = (FriendDataBasePD)pf.CreatePacket(buffer, null);
            // The reader resumes at the start plus the length from the prefix. Any bytes the
            // nested parse left unread are skipped, so later data lines up.
            buffer.position(inviterDataStart + inviterDataLen);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, 0);
            inviterData.SetPacketId(pf.GetPacketId(inviterData));
            inviterData.WritePacketBody(protocol, buffer, pf);
        }
    }
}
