using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.FriendList;
using EatMe.GameData;
using EatMe.Movement;
using EatMe.OfflineReward;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Trophy;
using EatMe.UI.Lobby_2_0;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Leaderboard
{
    /// <summary>
    /// The leaderboards and the tournament. Boards are asked of the server (CM_LEADERBOARD_REQUEST)
    /// and shown on the lobby leaderboard page when they arrive (SM_LEADERBOARD); a finished board
    /// asked for by an offline reward goes to that reward's popup. The page's buttons switch board,
    /// toggle the prizes, join the tournament and start tournament battles.
    /// </summary>
    public class LeaderboardService : Singleton<LeaderboardService>
    {
        private const long TIMER_INTERVAL_MS = 1000;
        private const int FRIENDS_NEEDED_FOR_LEADERBOARD = 3;
        /// <summary>
        /// Stars (tournament awards) a tier holds; the next star starts the next tier.
        /// </summary>
        private const int STARS_PER_TIER = 3;

        /// <summary>
        /// Raised with every board that arrives, before it is shown.
        /// </summary>
        public event Action<SM_LEADERBOARD> OnLeaderboardLoadedEvent;

        private ILobbyLeaderboardView view;

        /// <summary>
        /// The trophy board last picked, which the leaderboard page opens on.
        /// </summary>
        private ClientLeaderboardType activeLeaderboard = ClientLeaderboardType.TOTAL;
        /// <summary>
        /// The board the page shows, or waits for.
        /// </summary>
        private ClientLeaderboardType shownLeaderboard = ClientLeaderboardType.TOTAL;
        private bool showingRewards;

        private readonly Dictionary<ClientLeaderboardType, SM_LEADERBOARD> leaderboards = new Dictionary<ClientLeaderboardType, SM_LEADERBOARD>();
        private LeaderboardRewardInfo[] rewards = new LeaderboardRewardInfo[0];
        private SM_TOURNAMENT_INFO tournamentInfo;

        /// <summary>
        /// The finished board an offline reward asked for; 0 when none is awaited.
        /// </summary>
        private int requestedFinishedLeaderboardId;

        private int resetTimeLeftSec;
        private RepeatableTask resetTimerTask;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        public void RegisterLeaderboardView(ILobbyLeaderboardView leaderboardView)
        {
            view = leaderboardView;
            view.OnGlobalClickedEvent += () => SelectTrophyLeaderboard(ClientLeaderboardType.TOTAL);
            view.OnWeeklyClickedEvent += () => SelectTrophyLeaderboard(ClientLeaderboardType.WEEKLY);
            view.OnDailyClickedEvent += () => SelectTrophyLeaderboard(ClientLeaderboardType.DAILY);
            view.OnFriendClickedEvent += () => SelectTrophyLeaderboard(ClientLeaderboardType.FRIENDS);
            view.OnTogglePrizeViewClickedEvent += OnTogglePrizeView;
            view.OnAddMoreFriendsClickedEvent += OnAddMoreFriends;
            view.OnJoinTouramentClickedEvent += JoinTournament;
            view.OnBattleClickedEvent += fishId => StartTournamentBattle(fishId, false);
            view.OnBattleNowClickedEvent += fishId => StartTournamentBattle(fishId, true);
        }

        /// <summary>
        /// Opens the page on the trophy board the player last picked.
        /// </summary>
        public void ShowActiveLeaderboard()
        {
            showingRewards = false;
            TryShowLeaderboard(activeLeaderboard);
        }

        /// <summary>
        /// A registered player sees the tournament board; anyone else the panel to join the
        /// season.
        /// </summary>
        public void ShowTournamentLeaderboard()
        {
            showingRewards = false;
            if (tournamentInfo != null && tournamentInfo.registered)
            {
                TryShowLeaderboard(ClientLeaderboardType.TOURAMENT);
            }
            else
            {
                ShowJoinTournament();
            }
        }

        /// <summary>
        /// Asks the server for the running board of this type; it is shown (and
        /// OnLeaderboardLoadedEvent raised) when it arrives.
        /// </summary>
        public void TryShowLeaderboard(ClientLeaderboardType type)
        {
            shownLeaderboard = type;
            if (view != null)
            {
                view.LoadingLeaderboard();
            }
            Server.INSTANCE.SendPacket(new CM_LEADERBOARD_REQUEST
            {
                groupId = (sbyte)GroupOf(type),
                rankingType = RankingTypeOf(type),
                leaderboardId = 0
            });
        }

        /// <summary>
        /// Asks for a finished board by its ids, as an offline reward names them; its rows go to
        /// the offline reward popup.
        /// </summary>
        public void RequestLeaderboard(int leaderboardId, int rankingId, int groupId)
        {
            requestedFinishedLeaderboardId = leaderboardId;
            Server.INSTANCE.SendPacket(new CM_LEADERBOARD_REQUEST
            {
                groupId = (sbyte)groupId,
                rankingType = (sbyte)rankingId,
                leaderboardId = leaderboardId
            });
        }

        /// <summary>
        /// The tier a number of stars reaches, and the stars shown within that tier; the last tier
        /// keeps every star beyond it.
        /// </summary>
        public static TournamentTier GetTier(int totalStars, out int starsInTier)
        {
            int tierIndex = Math.Max(0, totalStars) / STARS_PER_TIER;
            int lastTierIndex = (int)TournamentTier.LEGENDARY - (int)TournamentTier.BRONZE;
            if (tierIndex >= lastTierIndex)
            {
                starsInTier = Math.Max(0, totalStars) - lastTierIndex * STARS_PER_TIER;
                return TournamentTier.LEGENDARY;
            }
            starsInTier = Math.Max(0, totalStars) % STARS_PER_TIER;
            return (TournamentTier)((int)TournamentTier.BRONZE + tierIndex);
        }

        [PacketListener]
        private void OnReceiveLeaderboard(SM_LEADERBOARD packet)
        {
            if (packet.leaderboardId != 0)
            {
                OnReceiveFinishedLeaderboard(packet);
                return;
            }

            var type = TypeOf(packet.groupId, packet.rankingType);
            leaderboards[type] = packet;

            if (OnLeaderboardLoadedEvent != null)
            {
                OnLeaderboardLoadedEvent(packet);
            }

            if (type == shownLeaderboard)
            {
                ShowLeaderboard(type);
            }
        }

        private void OnReceiveFinishedLeaderboard(SM_LEADERBOARD packet)
        {
            if (packet.leaderboardId != requestedFinishedLeaderboardId)
            {
                return;
            }
            requestedFinishedLeaderboardId = 0;
            var isTournament = packet.groupId == (sbyte)LeaderboardGroup.TOURNAMENT;
            PopupController<OfflineRewardPopupController>.Instance.ShowLeaderboard(ToPlayerData(packet, isTournament));
        }

        [PacketListener]
        private void OnReceiveLeaderboardRewards(SM_LEADERBOARDS_REWARDS packet)
        {
            rewards = packet.rewards;
        }

        [PacketListener]
        private void OnReceiveTournamentInfo(SM_TOURNAMENT_INFO packet)
        {
            bool wasRegistered = tournamentInfo != null && tournamentInfo.registered;
            tournamentInfo = packet;

            if (packet.matchingServerFailure)
            {
                Debug.LogWarning("Tournament: the matching server failed to register the player");
            }

            // A registration that just went through opens the tournament board in place of the
            // join panel.
            if (view != null && shownLeaderboard == ClientLeaderboardType.TOURAMENT && packet.registered && !wasRegistered)
            {
                ShowTournamentLeaderboard();
            }
        }

        private void SelectTrophyLeaderboard(ClientLeaderboardType type)
        {
            activeLeaderboard = type;
            showingRewards = false;
            TryShowLeaderboard(type);
        }

        private void OnTogglePrizeView()
        {
            showingRewards = !showingRewards;
            ShowLeaderboard(shownLeaderboard);
        }

        private void OnAddMoreFriends()
        {
            Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.FRIENDS);
        }

        private void ShowLeaderboard(ClientLeaderboardType type)
        {
            SM_LEADERBOARD leaderboard;
            if (view == null || !leaderboards.TryGetValue(type, out leaderboard))
            {
                return;
            }

            var boardRewards = RewardsOf(type);
            view.SetLeaderboardHasRewards(boardRewards.Length > 0);

            if (type == ClientLeaderboardType.FRIENDS && Singleton<FriendService>.Instance.FriendsCount < FRIENDS_NEEDED_FOR_LEADERBOARD)
            {
                view.UpdateFriendsNotEnoughView(Singleton<FriendService>.Instance.FriendsCount, FRIENDS_NEEDED_FOR_LEADERBOARD, boardRewards.Select(r => r.reward).ToArray());
            }
            else if (showingRewards && boardRewards.Length > 0)
            {
                view.UpdateRewardPrize(type, boardRewards);
            }
            else
            {
                view.UpdateLeaderboards(type, ToPlayerData(leaderboard, type == ClientLeaderboardType.TOURAMENT));
            }

            if (type == ClientLeaderboardType.TOURAMENT)
            {
                ShowTournamentPanels(leaderboard);
            }

            StartResetTimer(leaderboard.resetTimeLeftSec);
        }

        private void ShowTournamentPanels(SM_LEADERBOARD leaderboard)
        {
            int stars;
            var tier = GetTier(GameDataContainer.PlayerData.TotalStarsCollected, out stars);
            var fishCollection = Singleton<FishCollectionService>.Instance;

            view.UpdateTouramentTopbar(leaderboard.currentPlayerPoints, GameDataContainer.PlayerData.TicketCount,
                MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.MAX_TICKET_COUNT), SeasonTimeLeftSec());
            view.UpdateTouramentFishPanelView(tier, stars, (sbyte)fishCollection.GetSelectedFish().FishType, fishCollection.GetAllFishSets());
        }

        /// <summary>
        /// The join tooltip is shown once, to a player who joined an earlier season.
        /// </summary>
        private void ShowJoinTournament()
        {
            shownLeaderboard = ClientLeaderboardType.TOURAMENT;
            if (view == null)
            {
                return;
            }

            int stars;
            var tier = GetTier(GameDataContainer.PlayerData.TotalStarsCollected, out stars);
            var seasonRewards = rewards
                .Where(r => r.groupId == (sbyte)LeaderboardGroup.TOURNAMENT && r.tier == (sbyte)tier)
                .Select(r => r.reward)
                .ToArray();
            view.UpdateJoinTouramentView((int)SeasonTimeLeftSec(), seasonRewards);

            var config = MonoSingleton<ConfigService>.Instance;
            if (config.GetConfigInt(ConfigNames.TOURNAMENT_REGISTER_COUNT) > 0 && !config.GetConfigBool(ConfigNames.TOURNAMENT_JOIN_AGAIN_TOOLTIP))
            {
                view.ShowJoinAgainTooltip();
                config.SetPlayerPref(ConfigNames.TOURNAMENT_JOIN_AGAIN_TOOLTIP, true);
            }
        }

        private void JoinTournament()
        {
            var config = MonoSingleton<ConfigService>.Instance;
            config.SetPlayerPref(ConfigNames.TOURNAMENT_REGISTER_COUNT, config.GetConfigInt(ConfigNames.TOURNAMENT_REGISTER_COUNT) + 1);
            Server.INSTANCE.SendPacket(new CM_TOURNAMENT_REGISTER());
        }

        /// <summary>
        /// Plays a tournament match with the fish. The player's place before the match is kept so
        /// the game over screen can show the places climbed; battling now first spends tickets to
        /// end the fish's cooldown.
        /// </summary>
        private void StartTournamentBattle(sbyte fishId, bool skipCooldown)
        {
            var config = MonoSingleton<ConfigService>.Instance;
            SM_LEADERBOARD tournament;
            if (leaderboards.TryGetValue(ClientLeaderboardType.TOURAMENT, out tournament))
            {
                config.SetPlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING, tournament.currentPlayerPosition);
            }
            config.SetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, true);

            if (skipCooldown)
            {
                Server.INSTANCE.SendPacket(new CM_TOURNAMENT_SKIP_COOLDOWN { fishId = fishId });
            }
            Singleton<FishCollectionService>.Instance.SelectFish(fishId);

            Singleton<GameService>.Instance.GameType = GameType.TOURNAMENT;
            Singleton<LoadingController>.Instance.StartLoading();
            Server.INSTANCE.SendPacket(new CM_PLAY
            {
                gameType = GameType.TOURNAMENT,
                freshWorld = false,
                alwaysMove = config.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
                isJoystick = config.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
            });
        }

        private void StartResetTimer(int timeLeftSec)
        {
            resetTimeLeftSec = timeLeftSec;
            view.SetResetTimerVisible(timeLeftSec > 0);
            view.UpdateResetTimeLeftCounter(resetTimeLeftSec);

            if (resetTimerTask == null && timeLeftSec > 0)
            {
                resetTimerTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(TickResetTimer, TIMER_INTERVAL_MS);
            }
        }

        /// <summary>
        /// At zero the board has reset, so it is asked for again.
        /// </summary>
        private bool TickResetTimer()
        {
            resetTimeLeftSec = Math.Max(0, resetTimeLeftSec - 1);
            view.UpdateResetTimeLeftCounter(resetTimeLeftSec);
            if (resetTimeLeftSec > 0)
            {
                return true;
            }
            resetTimerTask = null;
            if (shownLeaderboard == ClientLeaderboardType.TOURAMENT)
            {
                ShowTournamentLeaderboard();
            }
            else
            {
                TryShowLeaderboard(shownLeaderboard);
            }
            return false;
        }

        private double SeasonTimeLeftSec()
        {
            if (tournamentInfo == null)
            {
                return 0;
            }
            return Math.Max(0, (tournamentInfo.tournamentSeasonEndTimestamp - DateUtil.CurrentEpocTimeMillis()) / 1000.0);
        }

        private LeaderboardRewardInfo[] RewardsOf(ClientLeaderboardType type)
        {
            var group = (sbyte)GroupOf(type);
            var rankingType = RankingTypeOf(type);
            int stars;
            var tier = (sbyte)GetTier(GameDataContainer.PlayerData.TotalStarsCollected, out stars);
            // Tournament prizes depend on the player's tier; trophy prizes do not.
            return rewards
                .Where(r => r.groupId == group && r.rankingType == rankingType && (group != (sbyte)LeaderboardGroup.TOURNAMENT || r.tier == tier))
                .ToArray();
        }

        private ITrophyLeadboardPlayerData[] ToPlayerData(SM_LEADERBOARD leaderboard, bool isTournament)
        {
            var friendIds = new HashSet<long>(Singleton<FriendService>.Instance.GetFriends().Select(friend => friend.PlayerId));
            return leaderboard.entries
                .Select(entry => (ITrophyLeadboardPlayerData)new LeaderboardPlayerData(entry, isTournament, friendIds.Contains(entry.playerId)))
                .ToArray();
        }

        private static LeaderboardGroup GroupOf(ClientLeaderboardType type)
        {
            return type == ClientLeaderboardType.TOURAMENT ? LeaderboardGroup.TOURNAMENT : LeaderboardGroup.TROPHY;
        }

        /// <summary>
        /// Trophy boards are ranked by their ClientLeaderboardType number; the tournament has its
        /// daily ranking only.
        /// </summary>
        private static sbyte RankingTypeOf(ClientLeaderboardType type)
        {
            return type == ClientLeaderboardType.TOURAMENT ? (sbyte)TournamentLeaderboardRankType.DAILY : (sbyte)type;
        }

        private static ClientLeaderboardType TypeOf(sbyte groupId, sbyte rankingType)
        {
            return groupId == (sbyte)LeaderboardGroup.TOURNAMENT ? ClientLeaderboardType.TOURAMENT : (ClientLeaderboardType)rankingType;
        }
    }
}
