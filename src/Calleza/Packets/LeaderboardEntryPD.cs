using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// One row of SM_LEADERBOARD.
    /// </summary>
    public class LeaderboardEntryPD : Packet
    {
        public long playerId;
        public string playerName;
        /// <summary>
        /// Trophies on the trophy boards, tournament points on the tournament board.
        /// </summary>
        public long points;
        public int rank;
        /// <summary>
        /// Tournament stars (awards) the player holds; 0 on the trophy boards.
        /// </summary>
        public sbyte stars;
        /// <summary>
        /// Places gained since the player's previous match, negative when places were lost.
        /// </summary>
        public int rankDiff;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            playerName = protocol.ReadString(buffer);
            points = protocol.ReadLong(buffer);
            rank = protocol.ReadInt(buffer);
            stars = protocol.ReadSByte(buffer);
            rankDiff = protocol.ReadInt(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            protocol.WriteString(buffer, playerName);
            protocol.WriteLong(buffer, points);
            protocol.WriteInt(buffer, rank);
            protocol.WriteSByte(buffer, stars);
            protocol.WriteInt(buffer, rankDiff);
        }
    }
}
