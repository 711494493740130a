/*
 * Wraps one SalePacketData as a nested packet that a length short frames. It is read through the
 * packet factory and written with the factory's id set on it.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_UNLOCKED_SALE : Packet
    {
        public SalePacketData sale;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int saleLen = protocol.ReadShort(buffer);
            int saleStart = buffer.Position;
            // The cast throws InvalidCastException if the factory builds something other than a
            // SalePacketData, and passes a null result through.
            sale = (SalePacketData)pf.CreatePacket(buffer, null);
            buffer.position(saleStart + saleLen);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, 0);
            sale.SetPacketId(pf.GetPacketId(sale));
            sale.WritePacketBody(protocol, buffer, pf);
        }
    }
}
