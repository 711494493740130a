/*
 * Drives the continue screen: OnInitialized hides the view, subscribes to its button events, and
 * hides it again on the lobby state or when the player fish spawns. ShowGameContinue alternates
 * between showing an interstitial ad and showing the screen through OnShowGameContinue.
 * OnShowGameContinue defers itself while loading is in progress and picks the layout from the game
 * type and remaining match time. In timed modes a repeatable task runs Countdown to lower
 * respawnTime and request a respawn at zero. Paying, quitting, game over and timeout stop that
 * task through CancelPendingTimeoutTask.
 */
using BranoVex.InAppPurchase;
using BranoVex.Util;
using EatMe.Analytics;
using EatMe.Util;

using Calleza.Enums;
using EatMe.Ads;
using EatMe.Character;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameState;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using BranoVex.Util.TaskManager;

public class GameContinueController : SingletonController<GameContinueController, GameContinueView> {
    public float respawnTime;
    public RepeatableTask countDownTask;
    protected bool isWaitForLoading;

    /// <summary>
    /// Flips on each ShowGameContinue call that has an ad ready: after an ad it is true, so the
    /// next call takes the else branch, resets it and shows the screen directly.
    /// </summary>
    private bool isShowedContinueAdv = false;

    /// <summary>
    /// A deferred show that is waiting for loading counts as showing, so callers see the screen as
    /// up before the view is active.
    /// </summary>
    public bool IsShowing {
        get {
            return View.IsShowing || isWaitForLoading;
        }
    }

    protected override void OnInitialized() {
        base.OnInitialized();
        HideGameContinue();
        // The view raises these from its button clicks, and each handler below turns a click into
        // a GameService request.
        View.OnRespawnNowClickedEvent += OnResapwnNowClicked;
        View.ShareButtonClicked += OnShareButtonClicked;
        View.PlayAgainButtonClicked += OnPlayAgainButtonClicked;
        View.BackButtonClicked += OnBackButtonClicked;
        Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateChange;
        MonoSingleton<CharacterManager>.Instance.OnSpawnPlayerFish += HideGameContinue;
    }

    public void ShowGameContinue()
    {
        if (!isShowedContinueAdv && MonoSingleton<AdsService>.Instance.IsReadyToShowContinueAdv())
        {
            isShowedContinueAdv = true;
            MonoSingleton<AdsService>.Instance.ShowInterstitial();
        }
        else 
        {
            isShowedContinueAdv = false;
            OnShowGameContinue();
        }
    }

    public void OnShowGameContinue()
    {
        // While loading, sets isWaitForLoading and subscribes this same method to the
        // loading-finished event. When it runs again after loading, it takes the else branch and
        // unsubscribes, so the deferred show fires once.
        if (Singleton<LoadingController>.Instance.isLoading)
        {
            isWaitForLoading = true;
            Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += OnShowGameContinue;
        }
        else
        {
            if (isWaitForLoading)
            {
                isWaitForLoading = false;
                Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= OnShowGameContinue;
            }
            switch (Singleton<GameService>.Instance.GameType)
            {
                case GameType.TOURNAMENT:
                case GameType.DEATH_MATCH:
                    // More than 10 seconds left offers a paid respawn with a countdown. Above 0 up
                    // to 10 shows the screen without the respawn view, and at 0 nothing is shown.
                    // For example, 30 takes the first branch, 7 the second and 0 neither.
                    if (MonoSingleton<TimerMode>.Instance.RemainingSec > 10)
                    {
                        bool hasEnoughCoin = GameDataContainer.PlayerData.coin >= GameDataContainer.ContinueCostCoin;
                        ResetTimer();
                        // The view opens with respawn only when the player has no character
                        // controller, but cost and time are set either way.
                        if (MonoSingleton<CharacterManager>.Instance.MyCharacterController == null)
                        {
                            View.Show(true, true);
                        }
                        View.SetRespawnNowCost(GameDataContainer.ContinueCostCoin, hasEnoughCoin);
                        View.SetRespawnTime(respawnTime);

                        // Stops any earlier countdown first, so two tasks never both lower
                        // respawnTime.
                        CancelPendingTimeoutTask();
                        countDownTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(Countdown, 0L, false);

                        Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_CONTINUE_INFO, hasEnoughCoin, GameDataContainer.ContinueCostCoin);
                    }
                    else if (MonoSingleton<TimerMode>.Instance.RemainingSec > 0)
                    {
                        View.Show(true, false);
                    }
                    break;
                case GameType.PRACTICE:
                    if (MonoSingleton<CharacterManager>.Instance.MyCharacterController == null)
                    {
                        View.Show(true, true);
                    }
                    break;
            }
        }
    }

    public void UpdateSurvivalTime(int time)
    {
        View.SetSurvivalTime(time);
    }

    public void UpdateRank(short rank) 
    {
        View.SetRank(rank);
    }

    public void UpdateKills(short kills)
    {
        View.SetKills(kills);
    }

    public void SetGameType(GameType type)
    {
        View.Reform(type);
    }

    private void ResetTimer()
    {
        // Restarts the countdown from the configured number of seconds, for example 10 gives
        // respawnTime 10.0.
        respawnTime = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.CONTINUE_COUNTDOWN_SEC);
    }
    
    /// <summary>
    /// Runs on each repeat of the task and lowers respawnTime by the frame's delta. It returns
    /// whether time is still left, and it respawns only if the match still has at least 10 seconds.
    /// For example, 0.01 minus a delta of 0.016 gives -0.006, so loop is false, and with 30 seconds
    /// left OnResapwnTimeup runs.
    /// </summary>
    private bool Countdown()
    {
        respawnTime -= UnityEngine.Time.deltaTime; 
        View.SetRespawnTime(respawnTime);
        bool loop = respawnTime > 0;
        if (!loop && MonoSingleton<TimerMode>.Instance.RemainingSec >= 10)
        {
            Debug.Log("!!!!! OnResapwnTimeup !!!!!");
            OnResapwnTimeup();
        }
        return loop;
    }

    public void HideGameContinue()
    {
        View.Show(false);
    }

    private void OnResapwnTimeup()
    {
        // Called from inside Countdown, so this cancels the very task that is running before the
        // respawn is requested.
        CancelPendingTimeoutTask();
        Singleton<GameService>.Instance.RequestRespawn();
    }

    private void OnResapwnNowClicked()
	{
        // Cancels first, so the countdown cannot also request a respawn after the paid revive.
        CancelPendingTimeoutTask();
		Singleton<GameService>.Instance.RequestRevive();

        Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.PAID_FOR_RESPAWN, GameDataContainer.ContinueCostCoin);
        Singleton<AnalyticsService>.Instance.LogDecreaseCoins(GameDataContainer.ContinueCostCoin, AcquireItemSource.PAY_FOR_RESPAWN.ToString(), "DEFAULT");
        Singleton<GameSessionAnalyticsService>.Instance.PaidRespawnCount++;
    }

    private void OnShareButtonClicked()
    {
        Singleton<EveryplayService>.Instance.TakeThumbnail();
        // Subscribes after asking for the thumbnail. The handler removes itself, so each click
        // leads to one share.
        Singleton<EveryplayService>.Instance.OnThumbnailTextureReadyEvent += OnThumbnailTextureReady;
    }

    public void OnThumbnailTextureReady(UnityEngine.Texture2D texture) {
        Singleton<EveryplayService>.Instance.OnThumbnailTextureReadyEvent -= OnThumbnailTextureReady;
        Singleton<EveryplayService>.Instance.ShareImage();
    }

    private void OnPlayAgainButtonClicked()
	{
        Singleton<GameService>.Instance.RequestRespawn();
        // Stores the current render frame as the start of the new survival run.
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SURVIVAL_START_FRAME, MonoSingleton<WorldService>.Instance.CurrentRenderFrame);
    }

    private void OnBackButtonClicked()
    {
        // Stops the countdown before quitting, so a timeout cannot request a respawn while heading
        // back to the lobby.
        CancelPendingTimeoutTask();
        Singleton<GameService>.Instance.RequestQuit();
        MonoSingleton<WorldService>.Instance.BackToLobby();
        HideGameContinue();
    }

    private void OnGameStateChange(GameState state) {
        switch (state) {
            case GameState.LOBBY:
                HideGameContinue();
            break;
        }
    }

    private void CancelPendingTimeoutTask()
    {
        // The field is cleared only after a live task is cancelled, and a task that is already
        // cancelled stays referenced.
        if(countDownTask != null && !countDownTask.IsCancelled)
        {
            countDownTask.Cancel();
            countDownTask = null;
        }
    }

    public void OnGameOver()
    {
        CancelPendingTimeoutTask();
    }

    public void UpdateTimer(int time) {
        // Timer ticks are dropped while the view is inactive.
        if (View.isActiveAndEnabled) {
            View.UpdateTimer(time);
        }
    }

}
