/*
 * Claim request that puts a timer value in front of the CM_UNLOCK_FISH body; read and write both
 * handle timeLeftSec first and then hand off to the base.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLAIM_FISH_NOW : CM_UNLOCK_FISH
    {
        public int timeLeftSec;

        public CM_CLAIM_FISH_NOW()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Must mirror WritePacketData: the stream is timeLeftSec, fishId, evolutionId, then
            // the MSPacket part.
            timeLeftSec = protocol.ReadInt(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, timeLeftSec);
            
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
