/*
 * Carries the ConnectionCloseReason for a closed connection as a single value. It is read through
 * ReadEnum and written as one byte through a cast, so each reason needs a value that fits in a
 * byte.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_MASTER_CONNECTION_CLOSED : Packet
    {
        public ConnectionCloseReason reason;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            reason = (ConnectionCloseReason)protocol.ReadEnum(buffer, typeof(ConnectionCloseReason));
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteByte(buffer, (byte)reason);
        }
    }
}
