/*
 * Carries a fish id and a skin id to the master server, each as one signed byte with a range of
 * -128 to 127.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_SELECT_SKIN : MSPacket
    {
        public sbyte fishId;
        public sbyte skinId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
            skinId = protocol.ReadSByte(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // These are written in the same order ReadPacketData reads them, fishId then skinId.
            // Swapping either side would make the receiver misread both values.
            protocol.WriteSByte(buffer, fishId);
            protocol.WriteSByte(buffer, skinId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
