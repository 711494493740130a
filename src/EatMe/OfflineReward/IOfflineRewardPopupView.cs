/*
 * Offline reward popup contract: it shows a titled reward and optional leaderboard ranks, and
 * raises claim and leaderboard request events.
 */
using System;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.Trophy;

namespace EatMe.OfflineReward
{
    public interface IOfflineRewardPopupView : IView
    {
        event Action<long> OnClaimClickedEvent;
        event Action OnRequestLeaderboardEvent;

        void ShowReward(long id, string title, string message, FishBowlTemplate reward, bool hasLeaderboard);
        void UpdateMesaage(string msg);
        void ShowLeaderboard(ITrophyLeadboardPlayerData[] rankItems);
    }
}
