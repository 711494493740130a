using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Today's daily shop: the catalogue products on offer (market DAILY_CHIPS_STORE), whether
    /// each is already bought today, and the seconds until the offer is renewed. Sent in the lobby
    /// data and again after a daily product is bought or the offer renewed.
    /// </summary>
    public class SM_DAILY_SHOP : Packet
    {
        public string[] productIds;
        /// <summary>
        /// One entry per product id, in the same order.
        /// </summary>
        public bool[] bought;
        public int refreshTimeLeftSec;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            productIds = new string[buffer.getShort()];
            for (int i = 0; i < productIds.Length; i++)
            {
                productIds[i] = protocol.ReadString(buffer);
            }
            bought = new bool[buffer.getShort()];
            for (int i = 0; i < bought.Length; i++)
            {
                bought[i] = protocol.ReadBool(buffer);
            }
            refreshTimeLeftSec = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, productIds.Length);
            for (int i = 0; i < productIds.Length; i++)
            {
                protocol.WriteString(buffer, productIds[i]);
            }
            protocol.WriteShort(buffer, bought.Length);
            for (int i = 0; i < bought.Length; i++)
            {
                protocol.WriteBool(buffer, bought[i]);
            }
            protocol.WriteInt(buffer, refreshTimeLeftSec);
        }
    }
}
