/*
 * Carries a snapshot of a player account: id, name, balances, flags and a nested
 * EatMePlayerStatsPD. Plain fields are read and written in one fixed order. The stats block sits
 * in the middle behind a short length prefix. The fields after it are found correctly only because
 * the reader seeks past that block's declared end.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    public class SM_PLAYER_INFO : Packet
    {
        public long playerId;
        public string playerName;
        public long chips;
        public long premiumCurrency;
        public EatMePlayerStatsPD playerStats;
        public bool receivedFbConnectBonus;
        public int referralRewardCnt;
        public bool testPlayer;
        public int totalOpenedFishbowls;
        public int awards;
        /// <summary>
        /// The region goes out as one byte through a cast and comes back through ReadEnum, so its
        /// values must fit in a byte.
        /// </summary>
        public EMAwsRegion region;
        public bool displayAds;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            playerId = protocol.ReadLong(buffer);
            playerName = protocol.ReadString(buffer);
            chips = protocol.ReadLong(buffer);
            premiumCurrency = protocol.ReadLong(buffer);
            int playerStatsLen = protocol.ReadShort(buffer);
            int playerStatsStart = buffer.Position;
            playerStats = (EatMePlayerStatsPD)pf.CreatePacket(buffer, null);
            // Resuming at start plus the prefixed length puts receivedFbConnectBonus at the right
            // offset, even if the stats parse consumed fewer bytes.
            buffer.position(playerStatsStart + playerStatsLen);
            receivedFbConnectBonus = protocol.ReadBool(buffer);
            referralRewardCnt = protocol.ReadInt(buffer);
            testPlayer = protocol.ReadBool(buffer);
            totalOpenedFishbowls = protocol.ReadInt(buffer);
            awards = protocol.ReadInt(buffer);
            region = (EMAwsRegion)protocol.ReadEnum(buffer, typeof(EMAwsRegion));
            displayAds = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, playerId);
            protocol.WriteString(buffer, playerName);
            protocol.WriteLong(buffer, chips);
            protocol.WriteLong(buffer, premiumCurrency);
            // A short goes into the slot ReadPacketData treats as the stats length, ahead of the
            // stats body.
            protocol.WriteShort(buffer, 0);
            playerStats.SetPacketId(pf.GetPacketId(playerStats));
            playerStats.WritePacketBody(protocol, buffer, pf);
            protocol.WriteBool(buffer, receivedFbConnectBonus);
            protocol.WriteInt(buffer, referralRewardCnt);
            protocol.WriteBool(buffer, testPlayer);
            protocol.WriteInt(buffer, totalOpenedFishbowls);
            protocol.WriteInt(buffer, awards);
            protocol.WriteByte(buffer, (byte)region);
            protocol.WriteBool(buffer, displayAds);
        }
    }
}
