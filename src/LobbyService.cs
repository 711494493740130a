/*
 * Coordinates the lobby with the rest of the client. On game-state changes it shows or hides the
 * lobby, logs out and in again after a friend join, or shows a disconnection popup. When play is
 * requested it builds and sends the join-game packet. Coin, premium currency and trophy updates
 * from PlayerGameDataService are forwarded to LobbyController. Double-coin-day and game-settings
 * packets from the server are passed on to the controller or to subscribers. SetPacketParams must
 * be called before a join request for its fresh-world flag to go into the packet, since the flag
 * is only read when the packet is built.
 */
using UnityEngine;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.Achievement;
using System;
using Calleza.Enums;
using EatMe.Shop;
using EatMe.Tutorial;
using Calleza;

using BranoVex.Network;
using BranoVex.Network.Packets;
using Calleza.Packets;
using EatMe.FriendList;
using BranoVex.Util;
using EatMe.FishBowl;
using BranoVex.Auth;
using EatMe.Shell;
using EatMe.PingPong;
using SmartLocalization;
using EatMe.Popup;
using EatMe.UI.Lobby_2_0;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using EatMe.Movement;
using EatMe.Tapjoy;
using EatMe.Mission;
using EatMe.GameState;
using EatMe.FishCollection;

public class LobbyService : Singleton<LobbyService>
{
    public event Action<SM_GAME_SETTINGS> OnReceivedGameSettingEvent;
    /// <summary>
    /// PlayerPrefs key holding the time, as text from DateTime.Now, when the poor-connection popup
    /// was last shown.
    /// </summary>
    private string POOR_CONNECTION_SHOWN_TIME = "PoorConnectionTime";

    private int _onlineFriendsCount;
    public event Action<int> OnlineFriendsCountUpdated;

    public event Action<bool> OnShowLobbyEvent;

    /// <summary>
    /// Set after a join request that was sent because a friend id was pending at LOBBY state; the
    /// next LOBBY state sees it, clears it and does a logout followed by a fresh login.
    /// </summary>
    public bool JoinedNewServer { get; private set; }
    

    /// <summary>
    /// True when the poor-connection popup may be shown again: the key is unset (Unity returns an
    /// empty string for a missing key) or the stored time is more than 24 hours old. Example: a
    /// time stored 30 hours ago gives TotalHours 30, which is over 24, so true; one stored 2 hours
    /// ago gives false.
    /// </summary>
    bool IsPoorConncetionShownBefore24Hrs
    {
        get
        {
            if(PlayerPrefs.GetString(POOR_CONNECTION_SHOWN_TIME) == string.Empty || (DateTime.Now - DateTime.Parse(PlayerPrefs.GetString(POOR_CONNECTION_SHOWN_TIME))).TotalHours > 24)
            {
                return true;
            }
            return false;
        }
    }

    protected override void OnInitialized()
    {
        // Hands this object to the server's packet-listener registration; the methods marked
        // PacketListener below take the SM_DOUBLE_COIN_DAY_STATE and SM_GAME_SETTINGS packets.
        Server.INSTANCE.RegisterPacketListeners(this);

        GameStateService.Instance.OnGameStateUpdated += OnGameStateUpdated;

		LoginService.Instance.OnLoginStateUpdated += OnLoginStateUpdated;

        PlayerGameDataService.Instance.OnPlayerCoinUpdated += OnPlayerCoinUpdate;
        PlayerGameDataService.Instance.OnPlayerPremiumCurrencyUpdated += OnPremiumCurrencyUpdated;
        PlayerGameDataService.Instance.OnPlayerTrophiesUpdated += OnTrophiesUpdated;

        // The lobby starts hidden; it is shown once the game state reaches LOBBY with no friend
        // join pending, or through OnRequestShowLobby.
        ShowLobby(false);
    }
    
    private void OnGameStateUpdated(GameState gameState)
    {
        UpdateLobbyUI(gameState);
        ReportTapjoyEventInLobby(gameState);
    }

    private void UpdateLobbyUI(GameState gameState) 
    {
        switch (gameState)
        {
            case GameState.OFFLINE:
                PopupManager.Instance.ShowDisconnectionPopup();
                break;
            case GameState.LOBBY:
                // Three-way choice on reaching the lobby: after a friend join, reconnect by
                // logging out and in again; with a friend id still pending, send the join at once
                // instead of showing the lobby; otherwise show the lobby and end the loading
                // screen.
                if (JoinedNewServer)
                {
                    JoinedNewServer = false;
                    LoginService.Instance.Logout(true);
                    LoginService.Instance.Login();
                }
                else if (Server.INSTANCE.AuthServer.FriendToJoinId > 0)
                {
                    SendJoinGameRequest();
                    // Marks that the next LOBBY state must run the logout and login branch above.
                    JoinedNewServer = true;
                    
                }
                else 
                {
                    ShowLobby(true);
                    LoadingController.Instance.LoadCompleted();
                }
                break;
            case GameState.TABLE:
                ShowLobby(false);
                break;
        }
    }

    private void ReportTapjoyEventInLobby(GameState gameState)
    {
    }

	private void OnLoginStateUpdated(LoginService.LoginState state)
    {
    }

	public void OnRequestJoinGame()
    {

        // The warning is shown at most once per 24 hours, and the timestamp is stored before it is
        // shown; the join request below is sent whether or not the popup appears.
        if(PingPongService.Instance.IsPoorConnection  && IsPoorConncetionShownBefore24Hrs)
        {
            PlayerPrefs.SetString(POOR_CONNECTION_SHOWN_TIME,  DateTime.Now.ToString());
            PopupManager.Instance.Open<GenericPopupController>();
            PopupController<GenericPopupController>.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("GenericPopiup_PoorConnectionHeading"), LanguageManager.Instance.GetTextValue("GenericPopiup_PoorConnectionDesc"), LanguageManager.Instance.GetTextValue("Button_Ok"));
        }
		LoadingController.Instance.StartLoading();
        SendJoinGameRequest();
	}

    private void SendJoinGameRequest()
    {
        // Deletes the stored last tournament ranking and turns the battle-tournament pref off
        // before any game request goes out.
        ConfigService.Instance.DeletePlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING);
		ConfigService.Instance.SetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, false);
        Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.FISH_BOWL_COUNT_ON_GAME_START, Singleton<FishBowlService>.Instance.FishBowlCount());
        Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.START_GAME_WITH_FISH, FishCollectionService.Instance.GetSelectedFish().Name);
		long friendToJoinId = Server.INSTANCE.AuthServer.FriendToJoinId;
		BranoVex.Util.Debug.Log("Sending join game reuqest " + friendToJoinId);
        // A friend id of zero means a normal game; any other value sends the friend variant
        // carrying that id.
        if (friendToJoinId == 0)
        {
            // freshWorld is also forced on while there are pending friend requests; the flag from
            // SetPacketParams stays set until SetPacketParams is called again.
            CM_PLAY packet = new CM_PLAY()
            {
				gameType = GameService.Instance.GameType,
                freshWorld = (isPacketFreshWorld || Singleton<FriendService>.Instance.FriendRequests.Length > 0),
				alwaysMove = ConfigService.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
				isJoystick = ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
            };
            Server.INSTANCE.SendPacket(packet);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.REQUEST_JOIN_GAME, GameDataContainer.PlayerData.coin);
        }
        else
        {
            Server.INSTANCE.SendPacket(new CM_PLAY_WITH_FRIEND()
            {
				gameType = GameService.Instance.GameType,
                freshWorld = isPacketFreshWorld,
				alwaysMove = ConfigService.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE),
				isJoystick = ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS) == MovementType.JOYSTICK,
                friendToJoinId = friendToJoinId
            });
            // Clears the pending join info held by LoginService once the friend request is sent.
            LoginService.Instance.ClearJoinFriendInfo();
        }

        // These steps run for both packet kinds: queued friend invitations are fired, achievement
        // counters are reset, and the per-game split, skill and evolution counts are zeroed for
        // the new game.
        FriendService.Instance.FireQueuedFriendInvitations();

        AchievementService.Instance.ResetCounters();
        
        ConfigService.Instance.ResetCount(ConfigNames.SPLIT_IN_GAME_COUNT);
        ConfigService.Instance.ResetCount(ConfigNames.USE_SKILL_IN_GAME_COUNT);
        ConfigService.Instance.ResetCount(ConfigNames.EVO_IN_GAME_COUNT);
    }

    private void ShowLobby(bool flag)
    {
        LobbyController.Instance.ShowLobby(flag);
		// Raised with the same flag after LobbyController has been told, so listeners are notified
		// of every show and hide.
		if (OnShowLobbyEvent != null) {
			OnShowLobbyEvent (flag);
		}
    }

    private void OnPlayerCoinUpdate()
    {
        LobbyController.Instance.UpdatePlayerCoin(GameDataContainer.PlayerData.coin);
    }   
    
    private void OnPremiumCurrencyUpdated()
    {
        LobbyController.Instance.UpdatePremiumCurrency(GameDataContainer.PlayerData.PremiumCurrency);
    }

    private void OnTrophiesUpdated()
    {
        LobbyController.Instance.UpdateTrophies(GameDataContainer.PlayerData.PlayerStats.trophies);
    }

    [PacketListener]
    private void OnDoubleCoinDayDataReceived(SM_DOUBLE_COIN_DAY_STATE packet)
    {
        // Passes the server's double-coin-day on/off state straight to the lobby controller.
        Singleton<LobbyController>.Instance.SetDoubleCoinDayState(packet.on);
    }

    [PacketListener]
    private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
    {
        // Only relays the settings packet; subscribers do all the handling.
        if (OnReceivedGameSettingEvent != null) {
            OnReceivedGameSettingEvent(packet);
        }
    }

    public void UpdateFriendsOnlineCount(int count)
    {
        // Stores the count and raises the event on every call, even when the count is unchanged.
        _onlineFriendsCount = count;
        if (OnlineFriendsCountUpdated != null) {
            OnlineFriendsCountUpdated(_onlineFriendsCount);
        }
    }

    public void ShowPage(PageType page) {
        Singleton<LobbyController>.Instance.ChangePageFromOutside(page);
    }
    
    public void OnRequestShowLobby()
    {
        // Starts and completes loading around showing the lobby, all within the same call.
        LoadingController.Instance.StartLoading();
        ShowLobby(true);
        LoadingController.Instance.LoadCompleted();
    }

    /// <summary>
    /// Fresh-world request flag read by SendJoinGameRequest; it is not reset after use.
    /// </summary>
    private bool isPacketFreshWorld;
    public void SetPacketParams (bool freshWorld)
    {
        isPacketFreshWorld = freshWorld;
    }
}
