using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The answer to CM_BUY_PRODUCT and CM_STORE_PURCHASE. On success the server has already sent
    /// the updated balances and what the product gave (SM_CHIPS_UPDATED,
    /// SM_PREMIUM_CURRENCY_UPDATED, SM_BOUGHT_SKIN, SM_ITEM_INFO, ...).
    /// </summary>
    public class SM_PURCHASE_RESULT : Packet
    {
        public string productId;
        public bool success;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            productId = protocol.ReadString(buffer);
            success = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, productId);
            protocol.WriteBool(buffer, success);
        }
    }
}
