/*
 * Client message naming one fish by a signed-byte id, which is written before the MSPacket body.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_SELECT_FISH : MSPacket
    {
        /// <summary>
        /// sbyte limits ids to -128..127, and the same width is used on read and on write.
        /// </summary>
        public sbyte fishId;

        public CM_SELECT_FISH()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            fishId = protocol.ReadSByte(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, fishId);
            
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
