/*
 * Moves one friend id as a single long. It is the whole payload, and the reader and writer each
 * handle only that value, so the two stay in step.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_FRIEND_LOGGED_IN : Packet
    {
        public long friendId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            friendId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, friendId);
        }
    }
}
