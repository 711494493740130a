/*
 * Moves a list of PurchaseConfigurationPacketData records: a short count, then each record behind
 * its own short length prefix. Reading builds the array from the count and seeks to each record's
 * declared end. Writing emits the count and then the same framing for every element.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PURCHASES_CONFIGURATION : Packet
    {
        public PurchaseConfigurationPacketData[] purchaseConfiguration;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // A count of zero gives an empty array, and the loop reads nothing.
            purchaseConfiguration = new PurchaseConfigurationPacketData[buffer.getShort()];
            for (int i = 0; i < purchaseConfiguration.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                purchaseConfiguration[i] = (PurchaseConfigurationPacketData)pf.CreatePacket(buffer, null);
                // Seeking to start plus len keeps the next record's prefix aligned, however much
                // the nested parse consumed.
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, purchaseConfiguration.Length);
            for (int i = 0; i < purchaseConfiguration.Length; i++)
            {
                // Every element is dereferenced here, so the array must hold no nulls when
                // writing.
                protocol.WriteShort(buffer, 0);
                purchaseConfiguration[i].SetPacketId(pf.GetPacketId(purchaseConfiguration[i]));
                purchaseConfiguration[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
