using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Buys a catalogue product that is paid with game currency (its market is
    /// PREMIUM_CURRENCY_STORE or DAILY_CHIPS_STORE): the server checks and spends the currency,
    /// delivers the product and answers SM_PURCHASE_RESULT.
    /// </summary>
    public class CM_BUY_PRODUCT : MSPacket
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
