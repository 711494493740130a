/*
 * Extends the skill-cast packet with the frame id at which the active skill ends; that int
 * precedes the base fields on the wire, so reader and writer must keep this order.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_CAST_ACTIVE_SKILL : SM_SKILL_CAST
    {
        public int endFrameId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            endFrameId = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, endFrameId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
