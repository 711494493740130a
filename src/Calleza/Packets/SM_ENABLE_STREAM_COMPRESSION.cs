using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The server's acknowledgement of CM_ENABLE_STREAM_COMPRESSION: everything the server sends
    /// after it is compressed.
    /// </summary>
    public class SM_ENABLE_STREAM_COMPRESSION : Packet
    {
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
        }
    }
}
