using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// One store product of SM_PURCHASES_CONFIGURATION.
    /// </summary>
    public class PurchaseConfigurationPacketData : Packet
    {
        public string productId;
        public ProductType productType;
        /// <summary>
        /// Where the product is paid: a store market (real money) or PREMIUM_CURRENCY_STORE /
        /// DAILY_CHIPS_STORE (game currency, bought through the game server).
        /// </summary>
        public MarketType marketType;
        /// <summary>
        /// The catalogue item the product delivers: a chest template id, a skin item id, an item
        /// id.
        /// </summary>
        public int itemId;
        /// <summary>
        /// How many the product gives, for example the coins or shells of a currency pack.
        /// </summary>
        public int amount;
        /// <summary>
        /// The price: in cents for a store product (499 is 4.99), in whole units of the game
        /// currency otherwise.
        /// </summary>
        public int cost;
        /// <summary>
        /// An ISO code such as "USD" for a store product; the CurrencyType name (COIN, DIAMOND) for
        /// a product paid with game currency.
        /// </summary>
        public string currency;
        public string nameForDisplay;
        /// <summary>
        /// Product-specific values: for a skin, its skin id and its tier.
        /// </summary>
        public short productExtraVal;
        public short productExtraVal2;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            productId = protocol.ReadString(buffer);
            productType = (ProductType)protocol.ReadEnum(buffer, typeof(ProductType));
            marketType = (MarketType)protocol.ReadEnum(buffer, typeof(MarketType));
            itemId = protocol.ReadInt(buffer);
            amount = protocol.ReadInt(buffer);
            cost = protocol.ReadInt(buffer);
            currency = protocol.ReadString(buffer);
            nameForDisplay = protocol.ReadString(buffer);
            productExtraVal = protocol.ReadShort(buffer);
            productExtraVal2 = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, productId);
            protocol.WriteByte(buffer, (byte)productType);
            protocol.WriteByte(buffer, (byte)marketType);
            protocol.WriteInt(buffer, itemId);
            protocol.WriteInt(buffer, amount);
            protocol.WriteInt(buffer, cost);
            protocol.WriteString(buffer, currency);
            protocol.WriteString(buffer, nameForDisplay);
            protocol.WriteShort(buffer, productExtraVal);
            protocol.WriteShort(buffer, productExtraVal2);
        }
    }
}
