using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Tells the server that the platform store took payment for a product, so the server
    /// delivers it (shells for a shell pack) and answers SM_PURCHASE_RESULT.
    /// </summary>
    public class CM_STORE_PURCHASE : MSPacket
    {
        public string productId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            productId = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, productId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
