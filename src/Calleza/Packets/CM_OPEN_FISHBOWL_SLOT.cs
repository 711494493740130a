/*
 * Asks to open one fishbowl slot, named by a signed-byte id. Unlike CM_FORCED_OPEN_FISHBOWL_SLOT,
 * it sends no remaining time and no flags.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_OPEN_FISHBOWL_SLOT : MSPacket
    {
        public sbyte slotId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
