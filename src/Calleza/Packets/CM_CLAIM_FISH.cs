/*
 * Claim request with no fields of its own: both overrides only defer to CM_UNLOCK_FISH, so its
 * wire layout is fishId, then evolutionId, then the MSPacket part.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLAIM_FISH : CM_UNLOCK_FISH
    {
        public CM_CLAIM_FISH()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
