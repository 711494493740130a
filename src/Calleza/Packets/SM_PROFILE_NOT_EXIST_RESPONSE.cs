/*
 * Carries just one long, uniqueId, and nothing else; the reader and writer each handle only that
 * single value.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PROFILE_NOT_EXIST_RESPONSE : Packet
    {
        public long uniqueId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            uniqueId = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, uniqueId);
        }
    }
}
