/*
 * Carries two nested records in a row, EMPublicPlayerInfoPD and then EatMePlayerStatsPD, each
 * behind its own short length prefix. The reader seeks to each record's declared end, so the stats
 * prefix is found in the right place only if the first prefix is correct.
 */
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
            int publicInfoStart = buffer.Position;
            publicInfo = (EMPublicPlayerInfoPD)pf.CreatePacket(buffer, null);
            buffer.position(publicInfoStart + publicInfoLen);
            // This read starts at publicInfo's declared end, not wherever the nested parse
            // happened to stop.
            int statsLen = protocol.ReadShort(buffer);
            int statsStart = buffer.Position;
            stats = (EatMePlayerStatsPD)pf.CreatePacket(buffer, null);
            buffer.position(statsStart + statsLen);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Each nested record is written the same way: a short in the length slot, then the
            // factory's id stamp, then the record's body.
            protocol.WriteShort(buffer, 0);
            publicInfo.SetPacketId(pf.GetPacketId(publicInfo));
            publicInfo.WritePacketBody(protocol, buffer, pf);
            protocol.WriteShort(buffer, 0);
            stats.SetPacketId(pf.GetPacketId(stats));
            stats.WritePacketBody(protocol, buffer, pf);
        }
    }
}
