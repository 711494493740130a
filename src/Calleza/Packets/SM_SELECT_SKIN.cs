/*
 * Carries a fish and skin pair as two signed bytes, fishId first and then skinId. Both methods use
 * that order, so swapping one side alone would mix the two values up.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_SELECT_SKIN : Packet
    {
        public sbyte fishId;
        public sbyte skinId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
            skinId = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, skinId);
        }
    }
}
