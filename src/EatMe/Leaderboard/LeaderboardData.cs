/*
 * Enums naming the lobby leaderboard's screen states and its trophy or tournament grouping.
 */
using EatMe.GameData;
using EatMe.Trophy;

namespace EatMe.Leaderboard
{
    public enum LobbyLeaderboardViewType
    {
        RANK, REWARD, FRIENDS_LOCKED, FRIENDS_INACTIVE, JOIN_TOURAMENT
    }

    public enum LeaderboardGroup
    {
        TROPHY, TOURNAMENT
    }
}
