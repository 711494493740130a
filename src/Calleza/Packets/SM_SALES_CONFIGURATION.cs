/*
 * Moves a list of SalePacketData records: a short count, then each record behind its own short
 * length prefix. Reading seeks to each record's declared end. Writing repeats the prefix, the id
 * stamp and the body for each element.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_SALES_CONFIGURATION : Packet
    {
        public SalePacketData[] sales;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // A count of zero gives an empty array and reads no records.
            sales = new SalePacketData[buffer.getShort()];
            for (int i = 0; i < sales.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                sales[i] = (SalePacketData)pf.CreatePacket(buffer, null);
                // Jumping to start plus len skips any bytes the nested parse left, so the next
                // prefix lines up.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, sales.Length);
            for (int i = 0; i < sales.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                sales[i].SetPacketId(pf.GetPacketId(sales[i]));
                sales[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
