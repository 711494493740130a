using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Asks the server to compress its stream to this client; it is sent before CM_MASTER_AUTH,
    /// while the client is still loading.
    /// </summary>
    public class CM_ENABLE_STREAM_COMPRESSION : MSPacket, PreloadingPacket
    {
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
