using Calleza.Packets;
using EatMe.Scripts.GameData;
using EatMe.Trophy;

namespace EatMe.Leaderboard
{
    /// <summary>
    /// One row of a leaderboard as the views show it. Stars and the rank change belong to the
    /// tournament board; a friend of the player wears the badge.
    /// </summary>
    public class LeaderboardPlayerData : ITrophyLeadboardPlayerData
    {
        public LeaderboardPlayerData(LeaderboardEntryPD entry, bool isTournament, bool isFriend)
        {
            PlayerName = entry.playerName;
            Trophy = entry.points;
            Rank = entry.rank;
            PlayerId = entry.playerId;
            Stars = entry.stars;
            RankDiff = entry.rankDiff;
            ShowStars = isTournament;
            ShowBadge = isFriend;
        }

        public string PlayerName { get; private set; }
        public long Trophy { get; private set; }
        public int Rank { get; private set; }
        public long PlayerId { get; private set; }
        public bool ShowBadge { get; private set; }
        public bool ShowStars { get; private set; }
        public int Stars { get; private set; }
        public int RankDiff { get; private set; }

        public bool IsMyPlayer
        {
            get { return PlayerId == GameDataContainer.PlayerData.PlayerId; }
        }
    }
}
