/*
 * Runs the lobby's bottom bar: it wires five button views to one state machine, locks four of them
 * until the player has played enough games, and relays friend and gift notices to a child
 * notification view. A tap reaches ChangeState, which stores the new state, raises
 * OnStateChangedEvent and then runs extra work for Shop and Friends. SetBottomBarState is a
 * separate path that only highlights the matching button and slides the bar. Awake builds the
 * buttons array and all subscriptions, so it must run before any tap or SetBottomBarState call.
 * The gift hook is attached only once the game first reaches the LOBBY state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using EatMe.FriendList;
using EatMe.Gifting;
using EatMe.GameData;
using EatMe.Tutorial;
using EatMe.UI.Game;
using TMPro;
using EatMe.UI;
using EatMe.Config;
using EatMe.Popup;
using EatMe.Lobby;
using EatMe.GameState;
using EatMe.UI.Lobby_2_0;

public class ControllerLobbyBottomBar : MonoSingleton<ControllerLobbyBottomBar>
{
    public LobbyBottomButtonView buttonShop;
    public LobbyBottomButtonView buttonTournament;
    public LobbyBottomButtonView buttonStartPlay;
    public LobbyBottomButtonView buttonFriends;
    public LobbyBottomButtonView buttonTrophy;

    public event Action<LobbyBottomButtonState> OnStateChangedEvent;

    private LobbyBottomButtonState stateCurrent;

    private ILobbyBottomBarNotificationView bottomBarNotificationView;
    private LobbyBottomButtonView[] buttons;
    private string requestPendingString;
    private string collectGiftString;
    private bool isInited = false;

    protected override void Awake()
    {
        base.Awake();

        // SetBottomBarState matches each view by its own stateType, so the order of this array
        // carries no meaning.
        buttons = new LobbyBottomButtonView[5] { buttonShop, buttonTournament, buttonStartPlay, buttonFriends, buttonTrophy};

        buttonShop.OnButtonClickedEvent += OnShopTapped;
        buttonTournament.OnButtonClickedEvent += OnTournamentTapped;
        buttonStartPlay.OnButtonClickedEvent += OnStartPlayTapped;
        buttonFriends.OnButtonClickedEvent += OnFriendsTapped;
        buttonTrophy.OnButtonClickedEvent += OnTrophyTapped;

        // The thresholds are compared with gamesPlayed in UpdateBlockImages; with a threshold of 3
        // and 1 game played, the button stays locked with 2 games remaining. buttonStartPlay gets
        // no threshold here.
        buttonShop.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP));
        buttonTournament.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT));
        buttonFriends.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND));
        buttonTrophy.SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD));


        bottomBarNotificationView = GetComponentInChildren<ILobbyBottomBarNotificationView>();
        // This subscription makes the notification view hide or restore its badges on every state
        // change.
        OnStateChangedEvent += bottomBarNotificationView.OnBottomBarButtonClicked;

        requestPendingString = SmartLocalization.LanguageManager.Instance.GetTextValue("Request_Pending");
        collectGiftString = SmartLocalization.LanguageManager.Instance.GetTextValue("Collect_Gift");

        // Fresh player info recomputes the locks, and any change to the friend request list shows
        // the pending-request text.
        Singleton<PlayerGameDataService>.Instance.OnPlayerInfoUpdated += UpdateBlockImages;
        Singleton<LobbyService>.Instance.OnlineFriendsCountUpdated += OnlineFriendsUpdated;
        Singleton<FriendService>.Instance.OnFriendRequestListUpdatedEvent += () => ShowSocialNotification(requestPendingString);
        Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
        
        // Sets the locks from the current stats at once, without waiting for the first player-info
        // update.
        UpdateBlockImages();
    }

    private void OnGameStateUpdated(GameState state)
    {
        // Waits for the first LOBBY state, attaches the gift hook once and then unsubscribes.
        if (state == GameState.LOBBY && !isInited)
        { 
            Singleton<GameStateService>.Instance.OnGameStateUpdated -= OnGameStateUpdated;
            Singleton<GiftService>.Instance.OnSelfGiftCountUpdated += (count) =>
            {
                // The collect text appears once the gift count reaches the inbox size from config;
                // for example, with an inbox size of 10, a count of 10 or more shows it.
                if (count >= MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.GIFT_INBOX_SIZE))
                    ShowSocialNotification(collectGiftString);
            };
            isInited = true;
        }
    }

    /// <summary>
    /// Only the four gated buttons are refreshed here, and StartPlay is never passed a count.
    /// </summary>
    public void UpdateBlockImages()
    {
        int gameplayed = GameDataContainer.PlayerData.PlayerStats.gamesPlayed;
        buttonShop.UpdateButtonEnable(gameplayed);
        buttonFriends.UpdateButtonEnable(gameplayed);
        buttonTrophy.UpdateButtonEnable(gameplayed);
        buttonTournament.UpdateButtonEnable(gameplayed);
    }

    private void ShowSocialNotification(string text)
    {
        // The badge becomes visible only after the lobby tutorial is complete, but its text is
        // updated every time.
        bottomBarNotificationView.ShowSocialNotification(Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted);
        bottomBarNotificationView.UpdateSocialNotificationText(text);
    }

    private void OnlineFriendsUpdated(int onlineFriends)
    {
        // The friend badge is shown only for a positive count; the view caps the displayed number
        // at 99.
        bottomBarNotificationView.ShowFriendNotification(onlineFriends > 0);
        bottomBarNotificationView.UpdateFriendsOnlineCount(onlineFriends);
    }

    protected void ChangeState(LobbyBottomButtonState state)
    {
        // The state is stored before the event fires, so listeners calling CurrentState already
        // see the new value. Listeners also run before the Shop and Friends side effects below.
        stateCurrent = state;

        if (OnStateChangedEvent != null)
        {
            OnStateChangedEvent(state);
        }

        if (stateCurrent == LobbyBottomButtonState.Shop)
        {
            // Tags later purchases as coming from the bottom-bar shop.
            MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.BOTTOM_BAR_SHOP);                
        }
        else if ( stateCurrent == LobbyBottomButtonState.Friends )
        {
            // The friend list is rebroadcast only when friends exist, but the analytics event
            // below is sent either way.
            if ( Singleton<FriendService>.Instance.FriendsCount > 0 )
            {
                Singleton<FriendService>.Instance.BroadcastUpdatedFriendsList();
            }

            Singleton<EatMe.Analytics.AnalyticsService>.Instance.SendEvent(AnalyticEvent.OPEN_PLAY_WITH_FRIENDS_FROM_LOBBY);
        }
    }

    public LobbyBottomButtonState CurrentState()
    {
        return stateCurrent;
    }

    public void Hide()
    {
        ChangeState(LobbyBottomButtonState.Hide);
    }

    public void OnShopTapped()
    {
        ChangeState(LobbyBottomButtonState.Shop);
    }

    public void OnTournamentTapped()
    { 
        ChangeState(LobbyBottomButtonState.Tournament);
    }

    public void OnFishesTapped()
    {
        ChangeState(LobbyBottomButtonState.Fishes);
    }

    public void OnStartPlayTapped()
    {
        ChangeState(LobbyBottomButtonState.StartPlay);
    }

    public void OnFriendsTapped()
    {
        ChangeState(LobbyBottomButtonState.Friends);
    }

    public void OnTrophyTapped()
    {
        ChangeState(LobbyBottomButtonState.Trophy);
    }

    /// <summary>
    /// Unlike ChangeState, this raises no event and has no side effects: it refreshes the locks,
    /// plays the show or hide animation on each button, and moves the bar.
    /// </summary>
    public void SetBottomBarState(LobbyBottomButtonState state)
    {
        UpdateBlockImages();
        foreach (LobbyBottomButtonView button in buttons)
        {
            button.SetButtonActive(state == button.stateType);
        }
        // The state whose numeric value is 0 slides the bar to local y -200, and any other state
        // brings it to y 0, over 0.25 seconds. LobbyBottomButtonGroupController passes 0 for
        // FISHES.
        iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "y", (int)state == 0 ? -200 : 0, "time", 0.25f));

        UnityEngine.Debug.LogFormat("SetBottomBarState : {0}", state);
    }
}
