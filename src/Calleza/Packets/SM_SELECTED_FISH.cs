/*
 * Carries the selected fish id as one signed byte, the same width as CM_SELECT_FISH's fishId;
 * nothing else is read or written.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_SELECTED_FISH : Packet
    {
        public sbyte fishId;

        public SM_SELECTED_FISH()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
        }
    }
}
