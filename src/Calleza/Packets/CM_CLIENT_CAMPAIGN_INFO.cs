/*
 * Sends four strings in a fixed order: network, campaign, adgroup and creative, each through
 * protocol.WriteString, followed by MSPacket's data. ReadPacketData reads them back in the same
 * order. If the two methods change separately, every later string lands in the wrong field.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class CM_CLIENT_CAMPAIGN_INFO : MSPacket
    {
        public string network;
        public string campaign;
        public string adgroup;
        public string creative;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            network = protocol.ReadString(buffer);
            campaign = protocol.ReadString(buffer);
            adgroup = protocol.ReadString(buffer);
            creative = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, network);
            protocol.WriteString(buffer, campaign);
            protocol.WriteString(buffer, adgroup);
            protocol.WriteString(buffer, creative);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
