/*
 * Carries a single long server timestamp. Both methods touch only that field, so the payload is
 * one long in the protocol's encoding.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_MASTER_SERVER_INIT : Packet
    {
        /// <summary>
        /// Server time in milliseconds since 1970 (UTC).
        /// </summary>
        public long serverTime;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // The value is stored as received; it is not converted to a local clock here.
            serverTime = protocol.ReadLong(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, serverTime);
        }
    }
}
