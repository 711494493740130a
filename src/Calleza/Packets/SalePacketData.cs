using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SalePacketData : Packet
    {
        /// <summary>
        /// The server's id of the sale, which SM_REMOVE_SALE names; never 0, the value that means
        /// no sale.
        /// </summary>
        public int saleId;
        /// <summary>
        /// Used only when saleType is PRODUCT_ID.
        /// </summary>
        public string productId;
        public SaleType saleType;
        /// <summary>
        /// The sale price, in the product's own price units; 0 keeps the normal price.
        /// </summary>
        public int newCost;
        /// <summary>
        /// The amount multiplier of the sale, 1.5 gives half as much again; 1 gives no extra.
        /// </summary>
        public float countMod;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            saleId = protocol.ReadInt(buffer);
            productId = protocol.ReadString(buffer);
            saleType = (SaleType)protocol.ReadEnum(buffer, typeof(SaleType));
            newCost = protocol.ReadInt(buffer);
            countMod = protocol.ReadFloat(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, saleId);
            protocol.WriteString(buffer, productId);
            protocol.WriteByte(buffer, (byte)saleType);
            protocol.WriteInt(buffer, newCost);
            protocol.WriteFloat(buffer, countMod);
        }
    }
}
