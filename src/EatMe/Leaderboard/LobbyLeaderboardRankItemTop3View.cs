/*
 * Top-three variant of the rank row whose two overrides do nothing, so the base rank-color and
 * badge-icon steps have no effect here.
 */
using UnityEngine;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardRankItemTop3View : LobbyLeaderboardRankItemView
    {
        protected override void InitRankItemColors(bool isPlayer)
        {
        }

        protected override void SetBadgeIconEnable(bool isEnable)
        {
            
        }
    }
}
