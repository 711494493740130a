/*
 * Result of unlocking a fishbowl slot: a signed-byte slot id followed by a FishBowlUnlockResult
 * sent as one byte.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_UNLOCK_FISHBOWL_SLOT : Packet
    {
        public sbyte slotId;
        public FishBowlUnlockResult result;

        public SM_UNLOCK_FISHBOWL_SLOT()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            slotId = protocol.ReadSByte(buffer);
            // Enum values must fit in a byte, because WritePacketData casts the result to byte.
            result = (FishBowlUnlockResult)protocol.ReadEnum(buffer, typeof(FishBowlUnlockResult));
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, slotId);
            protocol.WriteByte(buffer, (byte)result);
        }
    }
}
