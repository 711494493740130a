/*
 * Declares the lobby leaderboard view and the enums it uses. The view raises events for switching
 * between global, friends, weekly and daily boards, opening profiles, joining tournaments and
 * starting battles. A presenter pushes rank lists, rewards, friend states, countdowns and
 * tournament tier, fish and ticket data into it.
 */
using System;
using BranoVex.Util;
using EatMe.GameData;
using EatMe.Trophy;
using Calleza.Packets;

namespace EatMe.Leaderboard
{
    public enum TournamentLeaderboardRankType
    {
        DAILY = 0
    }

    /// <summary>
    /// Client-side board kinds; TOTAL is 0, so an unset value selects it.
    /// </summary>
    public enum ClientLeaderboardType
    {
        TOTAL,
        WEEKLY,
        DAILY,
        FRIENDS,
        TOURAMENT,
    }

    public interface ILobbyLeaderboardView
    {
        event Action OnGlobalClickedEvent;
        event Action OnFriendClickedEvent;
        event Action OnWeeklyClickedEvent;
        event Action OnDailyClickedEvent;
        event Action OnTogglePrizeViewClickedEvent;
        event Action<long> OnRequestOpenProfileEvent;
        event Action OnJoinTouramentClickedEvent;
        event Action<sbyte> OnBattleClickedEvent;
        event Action<sbyte> OnBattleNowClickedEvent;
        event Action OnAddMoreFriendsClickedEvent;

        /// <summary>
        /// Both update methods take the board type so the data they receive can be matched to a
        /// board.
        /// </summary>
        void UpdateLeaderboards(ClientLeaderboardType type, ITrophyLeadboardPlayerData[] leaderboardRankItems);
        void UpdateRewardPrize(ClientLeaderboardType type, LeaderboardRewardInfo[] rewardItems);
        void SetLeaderboardHasRewards(bool interactable);
        void SetResetTimerVisible(bool visible);
        void UpdateFriendsNotEnoughView(int friendCount, int requestFriends, FishBowlTemplate[] rewards);
        void UpdateFriendsInactiveView(LobbyLeaderboardFriendsItem[] friendItems);
        /// <summary>
        /// Countdowns here take whole seconds as an int, while UpdateTouramentTopbar takes its
        /// seconds as a double.
        /// </summary>
        void UpdateResetTimeLeftCounter(int timeLeftInSec);
        void UpdateJoinTouramentView(int timeRemainInSec, FishBowlTemplate[] rewards);
        void UpdateTouramentFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, EatMe.FishCollection.FishSet[] fishSets);
        void UpdateTouramentTopbar(int trophy, int ticket, int ticketMax, double sec);
        void SetScrollRectEnable(bool flag);
        void LoadingLeaderboard();
        void ShowLobby(bool flag);
        void ShowJoinAgainTooltip();
        void ShowTicketTooltip();
    }
}
