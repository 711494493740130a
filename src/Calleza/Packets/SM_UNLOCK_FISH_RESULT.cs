/*
 * Echoes the fishId and evolutionId pair that CM_UNLOCK_FISH carries and adds a FishUnlockResult
 * byte; its layout matches SM_CLAIM_FISH_RESULT field for field.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_UNLOCK_FISH_RESULT : Packet
    {
        public sbyte fishId;
        public sbyte evolutionId;
        
        public FishUnlockResult result;

        public SM_UNLOCK_FISH_RESULT()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
            evolutionId = protocol.ReadSByte(buffer);
            // Read last, as the byte produced by the (byte) cast in WritePacketData.
            result = (FishUnlockResult)protocol.ReadEnum(buffer, typeof(FishUnlockResult));
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, evolutionId);
            protocol.WriteByte(buffer, (byte)result);
        }
    }
}
