/*
 * Base client message for fish unlocking, extended by CM_CLAIM_FISH and CM_CLAIM_FISH_NOW; it
 * serializes fishId and then evolutionId, each as one signed byte, followed by the MSPacket part.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_UNLOCK_FISH : MSPacket
    {
        public sbyte fishId;
        public sbyte evolutionId;

        public CM_UNLOCK_FISH()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Subclasses read their own fields before calling this, so these two bytes sit after
            // any subclass data on the wire.
            fishId = protocol.ReadSByte(buffer);
            evolutionId = protocol.ReadSByte(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, evolutionId);
            
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
