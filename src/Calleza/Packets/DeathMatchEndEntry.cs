/*
 * Serializes one player's result row of a death match and exposes it through IPotentialFriendData,
 * so the same row can be handed to friend-list code as is. ReadPacketData and WritePacketData walk
 * the eleven fields in one fixed order. The friend-facing properties work their values out on each
 * read rather than storing them.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;
using BranoVex.Util;
using EatMe.FriendList;

namespace Calleza.Packets
{
    /// <summary>
    /// One player's line of SM_DEATH_MATCH_END. It can also be offered as a potential friend.
    /// </summary>
    public class DeathMatchEndEntry : Packet, IPotentialFriendData
    {
        public long ownerId;
        public short points;
        public short deaths;
        public short killStreak;
        public sbyte fishType;
        public sbyte fishSkinId;
        public short foodCount;
        public int trophies;
        public int trophiesGain;
        public float expBarPer;
        public bool isBot;

        /// <summary>
        /// The name format for players with no joined-world data. With ownerId 42 it yields
        /// "[Guest]42".
        /// </summary>
        private const string DEFAULT_NAME_FORMAT = "[Guest]{0}";

        public long Id
        {
            get { return ownerId; }
        }

        /// <summary>
        /// The name comes from the player's SM_PLAYER_JOINED_WORLD; without it, "[Guest]" and the
        /// id.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The name is looked up from GameService on every read of the property, so it
                // follows the current player data rather than a value fixed when the packet was
                // read.
                SM_PLAYER_JOINED_WORLD playerData = Singleton<GameService>.Instance.GetPlayerData(ownerId);
                return playerData != null ? playerData.name : string.Format(DEFAULT_NAME_FORMAT, ownerId);
            }
        }

        public FriendActivity Activity
        {
            // A fixed NONE, because a match result row carries no activity state.
            get { return FriendActivity.NONE; }
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Field order here must mirror WritePacketData exactly. The wire has no field tags, so
            // inserting or reordering a field shifts every later value.
            ownerId = protocol.ReadLong(buffer);
            points = protocol.ReadShort(buffer);
            deaths = protocol.ReadShort(buffer);
            killStreak = protocol.ReadShort(buffer);
            fishType = protocol.ReadSByte(buffer);
            fishSkinId = protocol.ReadSByte(buffer);
            foodCount = protocol.ReadShort(buffer);
            trophies = protocol.ReadInt(buffer);
            trophiesGain = protocol.ReadInt(buffer);
            expBarPer = protocol.ReadFloat(buffer);
            isBot = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, ownerId);
            protocol.WriteShort(buffer, points);
            protocol.WriteShort(buffer, deaths);
            protocol.WriteShort(buffer, killStreak);
            protocol.WriteSByte(buffer, fishType);
            protocol.WriteSByte(buffer, fishSkinId);
            protocol.WriteShort(buffer, foodCount);
            protocol.WriteInt(buffer, trophies);
            protocol.WriteInt(buffer, trophiesGain);
            protocol.WriteFloat(buffer, expBarPer);
            protocol.WriteBool(buffer, isBot);
        }
    }
}
