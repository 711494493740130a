/*
 * A packet with no fields of its own; both its read and write methods leave the buffer untouched.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace BranoVex.JTUtils
{
    public class PrivatePlayerInfoBasePD : Packet
    {
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }
    }
}
