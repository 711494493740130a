/*
 * Speed-up result for a fishbowl slot: a slot id and a FishBowlSpeedUpResult byte, followed by the
 * MSPacket body, since both overrides call base last.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_SPEED_UP_FISHBOWL_SLOT : MSPacket
    {
        public sbyte slotId;
        public FishBowlSpeedUpResult result;

        public SM_SPEED_UP_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            // Read as the single byte that WritePacketData emits; the slot id before it and the
            // base data after it must stay in this order.
            result = (FishBowlSpeedUpResult)protocol.ReadEnum(buffer, typeof(FishBowlSpeedUpResult));
            
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteByte(buffer, (byte)result);
            
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
