/*
 * Boots the game. Awake sets profiler and logging options, gets the log handler, initializes
 * config, then reads each service's Instance in a fixed order to obtain every singleton; the reads
 * matter, not the local variables. Start sends game-started and connection-type analytics and
 * then, except on WebGL, resolves the host's addresses to report whether the network is IPv6-only.
 * Application pause and quit callbacks are passed on to other code as events.
 */
using EatMe.Analytics;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.GameState;
using EatMe.DailyReward;
using EatMe.FriendList;
using EatMe.Leaderboard;
using EatMe.Lobby;
using EatMe.Mission;
using EatMe.Profile;
using EatMe.Scripts.Util;
using EatMe.Skills;
using EatMe.Tournament;
using EatMe.Tutorial;
using EatMe.Util;
using BranoVex.Util;
using UnityEngine;
using Calleza.Enums;
using System.Net;
using System;
using System.Linq;
using EatMe.Tapjoy;
using EatMe.GameOver;
using EatMe.UI.Announcements;
using EatMe.OfflineReward;

public class EatMeGameLauncher : MonoSingleton<EatMeGameLauncher>
{
    public event Action<bool> OnApplicationPausedEvent;
    public event Action OnApplicationQuitEvent;

    protected override void Awake()
    {
        base.Awake();
        Profiler.maxNumberOfSamplesPerFrame = -1; // -1 = unlimited
        
        // Plain Log messages carry no stack trace; warnings and errors keep their own settings.
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
        
        var logsHandler = LogsHandler.Instance;

        // Config is set up before any other service is fetched; keep it ahead of them if they read
        // config when they are created.
        ConfigService.Instance.Init();

        var everyplayService = EveryplayService.Instance;
        var gameDataService = PlayerGameDataService.Instance;
        var saveDataService = SavedDataService.Instance;
        var analyticsService = AnalyticsService.Instance;

        var gameStateService = GameStateService.Instance;
        var gameService = GameService.Instance;
        var lobbyService = LobbyService.Instance;
        var gameOverService = ServiceGameOver.Instance;
        var skillService = ServiceSkills.Instance;
        var fishBowlService = FishBowlService.Instance;
        var profileService = ProfileService.Instance;
        var fishCollectionService = FishCollectionService.Instance;
        var loadingController = LoadingController.Instance;

        var tutorialStateService = TutorialStateService.Instance;

        var shopService = BranoVex.Util.Singleton<EatMe.Shop.ShopService>.Instance;

       
        var friendService = FriendService.Instance;
        var leaderboardService = LeaderboardService.Instance;

        var dailyRewardService = BranoVex.Util.Singleton<DailyRewardService>.Instance;
        var missionService = MissionService.Instance;
        var popupQueueService = BranoVex.Util.Singleton<LobbyPopupQueueService>.Instance;
        var tapjoyService = BranoVex.Util.Singleton<TapjoyService>.Instance;
        var gameSessionAnalyticsService = GameSessionAnalyticsService.Instance;
        var serviceAnnouncements = ServiceAnnouncements.Instance;
        var offlineRewardService = OfflineRewardService.Instance;
    }

    private void Start()
    {
        AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_STARTED);
        AnalyticsService.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.CONNECTION_TYPE, Application.internetReachability);

        // WebGL stops after the two analytics events and skips the DNS check below.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return;
        }

        //in some edge case. when wifi or data get connected on the fly
        //maybe this.Application.internetReachability will not get updated as expected.
        //after adding this line the double check for network changed.
        var allIPs = Dns.GetHostAddresses(Dns.GetHostName());
        if (allIPs != null)
        {
            // All() is true for an empty array, so no addresses counts as IPv6-only. Example: one
            // IPv4 and one IPv6 address give false, and InterNetwork is reported.
            var isNetworkIPV6Only = allIPs.All(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6);

            AnalyticsService.Instance.SendClientAnalyticEvent(
                ClientAnalyticEvent.NETWORK_TYPE,
                isNetworkIPV6Only ? System.Net.Sockets.AddressFamily.InterNetworkV6 : System.Net.Sockets.AddressFamily.InterNetwork
            );

            BranoVex.Util.Debug.Log("Is network IPV6 only? " + isNetworkIPV6Only);
        }
    }

    private void OnApplicationQuit()
    {
        if (this.OnApplicationQuitEvent != null)
            this.OnApplicationQuitEvent();
    }

    /// <summary>
    /// Subscribers get Unity's pause flag as it is: true when pausing, false when resuming.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (this.OnApplicationPausedEvent != null)
            this.OnApplicationPausedEvent(isPaused);
    }
}
