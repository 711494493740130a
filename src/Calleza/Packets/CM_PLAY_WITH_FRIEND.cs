/*
 * Adds the friend to join. friendToJoinId is written and read first, before the base call lays
 * down CM_PLAY's game type and flags, so the wire layout is a long followed by everything CM_PLAY
 * sends.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_PLAY_WITH_FRIEND : CM_PLAY
    {
        public long friendToJoinId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            friendToJoinId = protocol.ReadLong(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, friendToJoinId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
