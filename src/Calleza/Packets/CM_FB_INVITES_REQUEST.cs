/*
 * Lists the invited friend ids: first a short count, then each id as a string in array order,
 * followed by MSPacket's data.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_FB_INVITES_REQUEST : MSPacket
    {
        public string[] invitedFbFriendIds;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The count read first sizes the array, so an empty list reads back as a zero-length
            // array, not null.
            invitedFbFriendIds = new string[buffer.getShort()];
            for (int i = 0; i < invitedFbFriendIds.Length; i++)
            {
                invitedFbFriendIds[i] = protocol.ReadString(buffer);
            }
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // invitedFbFriendIds must be set before writing, even if only to an empty array,
            // because its Length is read here.
            protocol.WriteShort(buffer, invitedFbFriendIds.Length);
            for (int i = 0; i < invitedFbFriendIds.Length; i++)
            {
                protocol.WriteString(buffer, invitedFbFriendIds[i]);
            }
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
