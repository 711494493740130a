/*
 * Read-only data for one leaderboard row: player, trophies, rank, rank change, stars and badge
 * flags.
 */
namespace EatMe.Trophy
{
    public interface ITrophyLeadboardPlayerData
    {
        string PlayerName { get; }
        long Trophy { get; }
        int Rank { get; }
        long PlayerId { get; }
        bool IsMyPlayer { get; }

        bool ShowBadge { get; }
        bool ShowStars { get; }
        int Stars { get; }
        int RankDiff { get; }

    }
}
