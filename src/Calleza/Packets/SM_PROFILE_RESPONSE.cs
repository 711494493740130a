using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_PROFILE_RESPONSE : Packet
    {
        public EMPublicPlayerInfoPD publicInfo;
        public EatMePlayerStatsPD stats;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int publicInfoLen = protocol.ReadShort(buffer);
            int publicInfoEnd = buffer.Position;
            publicInfo = (EMPublicPlayerInfoPD)pf.CreatePacket(buffer, null);
            buffer.position(publicInfoEnd + publicInfoLen);
            int statsLen = protocol.ReadShort(buffer);
            int statsEnd = buffer.Position;
            stats = (EatMePlayerStatsPD)pf.CreatePacket(buffer, null);
            buffer.position(statsEnd + statsLen);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, 0);
            publicInfo.SetPacketId(pf.GetPacketId(publicInfo));
            publicInfo.WritePacketBody(protocol, buffer, pf);
            protocol.WriteShort(buffer, 0);
            stats.SetPacketId(pf.GetPacketId(stats));
            stats.WritePacketBody(protocol, buffer, pf);
        }
    }
}
