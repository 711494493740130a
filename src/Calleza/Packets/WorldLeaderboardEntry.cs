/*
 * Represents one leaderboard row, an owner id and a points total read from the wire. It exposes
 * the row as a potential friend with an id, a display name and no activity. The name comes from
 * the game service's player data when that exists.
 */
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Network;
using Calleza.Enums;
using EatMe.FriendList;
using BranoVex.Util;

namespace Calleza.Packets {
    public class WorldLeaderboardEntry : Packet, IPotentialFriendData
    {
		private const string DEFAULT_NAME_FORMAT = "[Guest]{0}";
        public long ownerId;
        public short points;

		public long Id {
			get { return ownerId; }
		}

		public string DisplayName {
			// Uses the player's name when the game service holds data for this owner. Otherwise it
			// fills the guest format with the id, so owner 42 shows as "[Guest]42".
			get { return playerData != null  ? playerData.name : string.Format(DEFAULT_NAME_FORMAT, ownerId); }
		}

		public FriendActivity Activity {
			get { return FriendActivity.NONE; }
		}

		SM_PLAYER_JOINED_WORLD playerData {
			// Looked up on every access, not cached, so the name follows the data the game service
			// holds at that moment.
			get { return Singleton<GameService>.Instance.GetPlayerData(ownerId); }
		}

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Reads the owner id as a long and then the points as a short, the same order the
            // write uses.
            ownerId = protocol.ReadLong(buffer);
            points = protocol.ReadShort(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, ownerId);
            protocol.WriteShort(buffer, points);
        }
    }
}
