using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// Asks for one leaderboard; the server answers SM_LEADERBOARD. groupId is 0 for the trophy
    /// boards and 1 for the tournament; rankingType is the board within the group (trophy: 0 total,
    /// 1 weekly, 2 daily, 3 friends; tournament: 0 daily). leaderboardId 0 asks for the running
    /// board, another id for a finished one (as offline rewards name it).
    /// </summary>
    public class CM_LEADERBOARD_REQUEST : MSPacket
    {
        public sbyte groupId;
        public sbyte rankingType;
        public int leaderboardId;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            groupId = protocol.ReadSByte(buffer);
            rankingType = protocol.ReadSByte(buffer);
            leaderboardId = protocol.ReadInt(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, groupId);
            protocol.WriteSByte(buffer, rankingType);
            protocol.WriteInt(buffer, leaderboardId);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
