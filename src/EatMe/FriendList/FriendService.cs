/*
 * Keeps the player's friend list in one in-memory list, built from Facebook Graph and platform
 * social friends and then confirmed by the game server. Login events and the friend-list callbacks
 * fill the list and send the not-yet-sent social ids to the server. The status reply attaches
 * server player ids and drops unconfirmed entries. Later server packets update online state,
 * play-with-friends room state, friend requests and post-battle invite candidates. Every change
 * ends in BroadcastUpdatedFriendsList, which pushes the server-validated subset to the lobby view
 * and the online count to the lobby service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.EatMe.Scripts.PlayingTogether;
using EatMe.Analytics;
using EatMe.Character;
using EatMe.Config;
using EatMe.GameData;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.PingPong;
using EatMe.Profile;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Lobby;
using EatMe.UI.Lobby_2_0;
using BranoVex.Auth;
using BranoVex.InAppPurchase;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Social = UnityEngine.Social;
using Debug = BranoVex.Util.Debug;


namespace EatMe.FriendList {
public class FriendService : Singleton<FriendService>
{
    /// <summary>
    /// Invite reward amount and currency, both set together by UpdateFBInviteRewardAmmount.
    /// </summary>
    public int invite;
    public CurrencyType inviteCurrency;
    /// <summary>
    /// Set when a friend's game starts; true also when the packet's region is UNDEFINED.
    /// </summary>
    public bool sameServer;
    private string fbName;
    /// <summary>
    /// isFBLoaded and isSocialLoaded turn true once each source has delivered a list, and
    /// IsListUpdated reads them to skip a reload.
    /// </summary>
    private bool isFBLoaded;

    private bool isSocialLoaded;
    /// <summary>
    /// Last random non-friend opponent from a finished match, offered by the post-battle invite
    /// popup.
    /// </summary>
    private IPotentialFriendData lastGameRandomFriendToInvite;
    /// <summary>
    /// Holds every entry, including ones the server has not validated yet; public readers such as
    /// GetFriends filter by ServerValidatedFriend. The list is reassigned when duplicates are
    /// collapsed, so code should not keep a reference to it.
    /// </summary>
    private List<FriendData> friendsList = new List<FriendData>();
    /// <summary>
    /// Display names of known friends reported by the join-data packet, waiting to be announced.
    /// </summary>
    private readonly Queue<string> newFriendToAnnounceQueue = new Queue<string>();
    private readonly LobbyFriendsController lobbyFriendsController = new LobbyFriendsController();
    private readonly List<FriendDataBasePD> friendInvitations = new List<FriendDataBasePD>();
    /// <summary>
    /// A HashSet, so queuing the same friend id twice keeps one entry.
    /// </summary>
    private readonly HashSet<long> queuedInvitedFriends = new HashSet<long>();
    /// <summary>
    /// Game invitations from hosting friends, shown one at a time by TryShowGameRequest.
    /// </summary>
    private readonly Queue<GameInvitation> gameRequests = new Queue<GameInvitation>();

    /// <summary>
    /// Per-friend PlayerPrefs key; friend id 42 gives "InviteFriendTime_42", which stores the
    /// DateTime ticks of the last invite.
    /// </summary>
    private const string LAST_FRIEND_INVITE_KEY = "InviteFriendTime_{0}";

    /// <summary>
    /// Returns a new array on each read, so callers cannot change the pending list through it.
    /// </summary>
    public FriendDataBasePD[] FriendRequests { get { return friendInvitations.ToArray(); } }

    /// <summary>
    /// True only if a validated friend with this player id is marked as host of a play-with-friends
    /// room and is online.
    /// </summary>
    public bool CanJoinToRoom(long hostId) {
        return GetFriends().Where(friendData => friendData.PlayerId == hostId).Any(friendData => friendData.pwfState == PWF_STATE.HOST && friendData.IsOnline);
    }

    public int OnlineFriendsCount { get { return friendsList.Count(x => x.Status != FriendData.FriendStatus.Offline); } }
    public int FriendsCount { get { return friendsList.Count; } }

    /// <summary>
    /// Social or Facebook connection changes refresh the friends' details. Closing the friend
    /// request popup raises the request-list event again so listeners re-read FriendRequests.
    /// </summary>
    protected override void OnInitialized() {
        MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += () => {
            lobbyFriendsController.OnSocialConnected(true);
            GetOnlineFriendsDetails();
        };

        MonoSingleton<LoginService>.Instance.OnFacebookConnectUpdate += (bool connected) => {
            lobbyFriendsController.OnFbConnectedUpdate(connected);
            GetOnlineFriendsDetails();
        };
        MonoSingleton<LoginService>.Instance.OnLoginStateUpdated += OnLoginStateUpdated;
        MonoSingleton<LoginService>.Instance.OnSocialFriendListReceived += OnSocialFriendDataReceived;
        Singleton<PlayerGameDataService>.Instance.OnPlayerInfoUpdated += UpdateFriendReferralCount;
        Server.INSTANCE.RegisterPacketListeners(this);
        PopupController<FriendRequestPopupController>.Instance.OnDisabled += () => {
            if (OnFriendRequestListUpdatedEvent != null) OnFriendRequestListUpdatedEvent();
        };
        Singleton<GameOverController>.Instance.OnClosedGameOverEvent += OnReturnedToLobby;
    }

    public event Action OnFriendRequestListUpdatedEvent;
    public event Action<GameInvitation> OnReceivedGameRequest;

    private void UpdateFriendReferralCount() {
        lobbyFriendsController.SetFriendsReferralCount(GameDataContainer.PlayerData.TotalFriendReferrals, MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.MAX_FRIEND_INVITE_LIMIT));
    }

    /// <summary>
    /// Decides from the login state whether the loaded sources already cover everything the player
    /// is signed into. Facebook only needs the FB list, social only needs the social list, and both
    /// need both. With neither signed in it returns false, and LoadFriendsList then does nothing.
    /// </summary>
    private bool IsListUpdated() {
        var isSocial = MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService;
        if (FB.IsLoggedIn && !isSocial && isFBLoaded) return true;
        if (!FB.IsLoggedIn && isSocial && isSocialLoaded) return true;
        if (FB.IsLoggedIn && isSocial && isFBLoaded && isSocialLoaded) return true;
        return false;
    }

    /// <summary>
    /// If the lists are current, only unsent ids go to the server. Otherwise the lists are fetched,
    /// and each fetch callback calls SendIdsToServer.
    /// </summary>
    private void GetOnlineFriendsDetails() {
        if (IsListUpdated()) {
            Debug.Log("PWF====LOBBYCONTROLLER::SendIdsToServer()");
            SendIdsToServer();
        } else {
            Debug.Log("PWF====LOBBYCONTROLLER::GetFriendsList()");
            LoadFriendsList();
        }
    }

    /// <summary>
    /// Both sources may load; each response calls SendIdsToServer on its own, so the server can get
    /// two status requests.
    /// </summary>
    private void LoadFriendsList() {
        Debug.LogFormat("PWF==== LoadFriendsList()");
        if (FB.IsInitialized && FB.IsLoggedIn)
            GetFBFriendsList();
        
        if (MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService)
            GetSocialFriendList();
    }

    public void RequestProfileData(long id) {
        Singleton<ProfileService>.Instance.RequestProfilePopupInfo(id, true);
    }

    public void GetFBFriendsList() {
        // The reply arrives in OnFBListReceived. It asks for the player's name and the first name
        // of each friend the Graph API returns.
        FB.API("me?fields=id,name,friends{first_name}", HttpMethod.GET, OnFBListReceived);
    }

    public void GetSocialFriendList() {
        // The result comes back through the OnSocialFriendListReceived subscription into
        // OnSocialFriendDataReceived.
        MonoSingleton<LoginService>.Instance.GetFriendDataList();
    }

    private void OnLoginStateUpdated(LoginService.LoginState state) {
        if (state == LoginService.LoginState.LOGIN_CANCELED) {
            
        }
    }

    /// <summary>
    /// Facebook entries are removed before the response is checked, so a reply with an empty
    /// RawResult leaves no Facebook friends and isFBLoaded unchanged.
    /// </summary>
    private void OnFBListReceived(IGraphResult result) {
        friendsList.RemoveAll(f => f.Type == FriendData.FriendType.FaceBook);
        var data = result.ResultDictionary;
        if (!string.IsNullOrEmpty(result.RawResult)) {
            Debug.Log("PWF=======> FB Dict :  ResultRawResult " + result.RawResult);
            // The casts expect the Graph shape: a name string and a friends object whose data list
            // holds dictionaries with id and first_name.
            fbName = (string) data["name"];
            object obj;
            if (data.TryGetValue("friends", out obj)) {
                var friends = (List<object>) ((Dictionary<string, object>) obj)["data"];
                Debug.Log("PWF=======> FB friends.Count : " + friends.Count);
                for (var i = 0; i < friends.Count; i++) {
                    var friend = (Dictionary<string, object>) friends[i];
                    var fbId = (string) friend["id"];
                    // Skips an id already in the list, so a repeated friend in one response adds
                    // one entry.
                    if (friendsList.Any(f => f.SocialNetworkId == fbId)) continue;
                    friendsList.Add(new FriendData {
                        SocialNetworkId = fbId,
                        PlayerId = 0,
                        Name = (string) friend["first_name"],
                        Type = FriendData.FriendType.FaceBook,
                        Image = null,
                        ImageUrl = "http://graph.facebook.com/" + fbId + "/picture?type=square",
                        GameCount = 0,
                    });
                    
                    Debug.Log("PWF " + i + " FB : " + fbId + " == " + friend["first_name"]);
                }
            }
            isFBLoaded = true;
            // Only the new Facebook entries are unsent at this point, because SendIdsToServer
            // marks everything it has already sent.
            SendIdsToServer();
        } else {
            Debug.LogWarning(string.Format("[OnFBListReceived] IGraphResult.RawResult = null, Error : {0}", result.Error));
        }
    }

    /// <summary>
    /// Replaces all social-type entries with the received list, then sends the ids that are new.
    /// </summary>
    public void OnSocialFriendDataReceived(List<FriendData> socialFriendList) {
        friendsList.RemoveAll(f => f.IsSocialFriendType);
        foreach (var socialFriend in socialFriendList) friendsList.Add(socialFriend);
        isSocialLoaded = true;
        SendIdsToServer();
    }

    public void RefreshFriendsStatus() {
        SendIdsToServer();
    }

    /// <summary>
    /// Sends only the entries not yet flagged SentToServerForValidation, split by network.
    /// Afterwards it flags every entry, including any whose type fits none of the three arrays, so
    /// each id goes to the server at most once per entry. The reply is SM_PLAYERS_STATUS.
    /// </summary>
    private void SendIdsToServer() {
        if (friendsList.Any(f => !f.SentToServerForValidation)) {
            var check = new CM_PLAYERS_STATUS_EX {
                facebookUserIds = friendsList.Where(f => !f.SentToServerForValidation && f.Type == FriendData.FriendType.FaceBook).Select(f => f.SocialNetworkId).ToArray(),
                googlePlayUserIds = friendsList.Where(f => !f.SentToServerForValidation && f.Type == FriendData.FriendType.PlayService).Select(f => f.SocialNetworkId).ToArray(),
                gameCenterUserIds = friendsList.Where(f => !f.SentToServerForValidation && f.Type == FriendData.FriendType.GameCenter).Select(f => f.SocialNetworkId).ToArray(),
                mySocialServiceName = GetPlayerName()
            };
            Server.INSTANCE.SendPacket(check);
            friendsList.ForEach(f => f.SentToServerForValidation = true);
            Debug.LogFormat("PWF : SendIdsToServer() ===> FB:{0} | GP:{1} | GC:{2}", check.facebookUserIds.Length, check.googlePlayUserIds.Length, check.gameCenterUserIds.Length);
        } else
            Debug.Log("PWF : SendIdsToServer() ===> ALL Friends has been SentToServerForValidation already.");
    }

    [PacketListener]
    private void OnReceivedFriendsData(SM_PLAYERS_STATUS packet) {
        Debug.Log("PWF : Server Response COUNTS =======> " + packet.statuses.Length);
        foreach (var player in packet.statuses)
            if (!string.IsNullOrEmpty(player.facebookId) && FB.IsLoggedIn) {
                Debug.Log("PWF : FB id=======> " + player.playerId + " Online " + player.online );
                ApplyFriendsServerInfo(player, player.facebookId);
            } else if (!string.IsNullOrEmpty(player.googlePlayId)) {
                Debug.Log("PWF : GOOGLE id=======> " + player.playerId + " Online " + player.online);
                ApplyFriendsServerInfo(player, player.googlePlayId);
            } else if (!string.IsNullOrEmpty(player.gameCenterId)) {
                ApplyFriendsServerInfo(player, player.gameCenterId);
            } else {
                Debug.LogWarning("Unhandled friend type on receive friend data!");
            }
        // Drops entries the server did not confirm. Then it keeps the first entry per PlayerId, so
        // one player found through both Facebook and Play Games (say both PlayerId 42) shows up
        // once, in list order.
        friendsList.RemoveAll(x => x.ServerValidatedFriend == false);
        friendsList = friendsList.GroupBy(x => x.PlayerId).Select(y => y.First()).ToList();

        LoadFriendsProfiles();
        BroadcastUpdatedFriendsList();
    }

    [PacketListener]
    private void FriendsStateUpdate(SM_PWF_STATE_UPDATE packet) {
        switch (packet.state) {
            case PWF_STATE.HOST:
                foreach (var friend in GetFriends()) {
                    // For HOST the packet's friendId is both the friend to match and the host id.
                    // PEER and NONE match on playerId.
                    if (friend.PlayerId == packet.friendId) {
                        friend.pwfState = packet.state;
                        friend.pwfHostId = packet.friendId;
                        break;
                    }
                }

                // A game request is offered only when this player is not in a friend's room
                // (HostId -1) and has played at least the configured number of battles.
                var isNotInFriendsRoom = JoinFriendsRoom.Instance.HostId == -1;
                var hasPlayedEnoughBattles = GameDataContainer.PlayerData.PlayerStats.gamesPlayed >= MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND);
                if (isNotInFriendsRoom && hasPlayedEnoughBattles) {
                    OnReceiveGameRequest(packet.friendId);
                }

                break;
            case PWF_STATE.PEER:
                foreach (var friend in GetFriends()) {
                    if (friend.PlayerId == packet.playerId) {
                        friend.pwfState = packet.state;
                        friend.pwfHostId = packet.friendId;
                        break;
                    }
                }
                break;
            case PWF_STATE.NONE:
                foreach (var friend in GetFriends()) {
                    if (friend.PlayerId == packet.playerId) {
                        friend.pwfState = packet.state;
                        friend.pwfHostId = packet.friendId;
                        break;
                    }
                }
                // A NONE update from the host of the room this player joined, with friendId -1,
                // means that room closed.
                if (JoinFriendsRoom.Instance.HostId == packet.playerId && packet.friendId == -1)
                    JoinFriendsRoom.Instance.FriendsGameRoomClosed();
                break;
        }

        BroadcastUpdatedFriendsList();
    }

    [PacketListener]
    private void FriendsGameRoomStarted(SM_PWF_START_GAME packet) {
        if (packet.playerId > 0 && JoinFriendsRoom.Instance.HostId == packet.playerId) {
            PopupController<JoinFriendsRoomPopupController>.Instance.CloseWindow();
            Singleton<LoadingController>.Instance.StartLoading();

            // If it is the same server, the join goes straight through the lobby. Otherwise the
            // friend and the lowercase region name are stored before the logout/login cycle that
            // reconnects to that region.
            sameServer = packet.sameServer || packet.region == EMAwsRegion.UNDEFINED;
            Debug.Log("Game is starting on same serveR: ?" + sameServer + " " + packet.region);
            if (sameServer) {
                Server.INSTANCE.AuthServer.FriendToJoinId = packet.playerId;
                Singleton<LobbyController>.Instance.RequestPlayGame(true);
            } else {
                MonoSingleton<LoginService>.Instance.SetFriendToJoin(packet.playerId, packet.region.ToString().ToLower());
                MonoSingleton<LoginService>.Instance.Logout(true);
                MonoSingleton<LoginService>.Instance.Login();
            }
        }
    }

    /// <summary>
    /// The lobby view gets only validated friends, while the online count counts every entry with
    /// Online set. The invite popup check runs first.
    /// </summary>
    public void BroadcastUpdatedFriendsList() {
        ShowEatMeFriendsInvitationPopup();
        Debug.Log("#PWF Friends list count: " + friendsList.Count + " count? : " + friendsList.Count(f => f.ServerValidatedFriend));
        lobbyFriendsController.UpdateFriendsList(friendsList.Where(f => f.ServerValidatedFriend).ToList());
        Singleton<LobbyService>.Instance.UpdateFriendsOnlineCount(friendsList.Count(f => f.Online));
    }

    private void ShowEatMeFriendsInvitationPopup() {
        // Shows the invite-friends popup only after the lobby Facebook button was clicked and the
        // list is non-empty.
        if (MonoSingleton<LoginService>.Instance.LobbyFbButtonClicked && friendsList.Count > 0)
            MonoSingleton<LoginService>.Instance.InviteFriendsPopup();
    }

    /// <summary>
    /// Asks Unity's Social API for profiles of social-network friends; the callback only logs how
    /// many loaded.
    /// </summary>
    private void LoadFriendsProfiles() {
        var query = friendsList.Where(f => f.IsSocialFriendType);
        if (query.Any()) {
            Debug.Log("#PWF loading profiles for Friends: " + query.Count());
            Social.LoadUsers(query.Select(f => f.SocialNetworkId).ToArray(), profiles => { Debug.Log("#PWF Friends profiles loaded: " + profiles.Count()); });
        } else {
            Debug.Log("#PWF not loading profiles for friends as list is either null or empty");
        }
    }

    /// <summary>
    /// Looks up the entry by social id and fills in server data. HasNotifiedInLast24h comes from
    /// the stored invite time, not from the server.
    /// </summary>
    private void ApplyFriendsServerInfo(PlayerStatusPD player, string id) {
        var foundFriend = friendsList.FirstOrDefault(x => x.SocialNetworkId == id);
        if (foundFriend != null) {
            foundFriend.PlayerId = player.playerId;
            foundFriend.Online = player.online;
            foundFriend.PlayerStats = player.stats;
            foundFriend.HasNotifiedInLast24h = HasInvitedFriendInLast24h(player.playerId);
            Debug.Log("Adding player status: " +player.playerId+ " status " + foundFriend.Online);
        } else {
            Debug.Log("#PWF friend not found in the list, FB: " + player.facebookId + " GC: " + player.gameCenterId + " GPG: " + player.googlePlayId + " playerID:" + player.playerId);
        }
    }

    /// <summary>
    /// Upserts by Facebook id, so an entry loaded from Facebook but still without a PlayerId gets
    /// filled in instead of duplicated. Unlike the status path it also copies name, karma, room
    /// state and gift time.
    /// </summary>
    private void ApplyNewFriendsServerInfo(FriendPD friendData) {
        var foundFriend = friendsList.FirstOrDefault(x => x.SocialNetworkId == friendData.facebookId);
        if (foundFriend != null) {
            Debug.Log("Player in game end time :" +foundFriend.timeRemainInSec);

            Debug.LogFormat("==== ApplyNewFriendsServerInfo | f.PlayerInfo = {0}", foundFriend.PlayerInfo);
        } else {
            foundFriend = new FriendData();
            friendsList.Add(foundFriend);
            Debug.LogFormat("#PWF friend not found in the list, socialId: " + friendData.facebookId +  " playerID:" + friendData.id);
        }

        foundFriend.PlayerId = friendData.id;
        foundFriend.Online = friendData.online;
        foundFriend.endTimeStamp = GetTimeStamp(friendData.gameEndSecLeft);
        foundFriend.PlayerInfo = friendData.publicInfo;
        foundFriend.PlayerStats = friendData.stats;
        foundFriend.Name = friendData.displayName;
        foundFriend.Karma = friendData.publicInfo.karma;
        foundFriend.pwfHostId = friendData.pwfHostId;
        foundFriend.pwfState = friendData.pwfState;

        foundFriend.mayGiveGiftTimestamp = GetTimeStamp(friendData.mayGiveGiftTimestampSec);
    }

    /// <summary>
    /// Turns seconds-left into a local deadline, less the average ping. For example, 30 s left with
    /// a 120 ms ping gives now + 29.88 s. Any negative value gives DateTime.MinValue.
    /// </summary>
    private DateTime GetTimeStamp(int timeLeftSec) {
        if (timeLeftSec > -1) {
            return DateTime.Now.AddSeconds(timeLeftSec).AddMilliseconds(-MonoSingleton<PingPongService>.Instance.AvgPingMs);
        } else
            return DateTime.MinValue;
    }

    [PacketListener]
    private void OnReceivedFBConnectBonus(SM_FB_CONNECT_REWARD packet) {
        Singleton<AnalyticsService>.Instance.LogIncreaseCoins(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.FB_CONNECT_BONUS), AcquireItemSource.FACBEOOK_CONNECT.ToString());
    }

    [PacketListener]
    private void OnReceivedInviteResponse(SM_FB_INVITE_RESPONSE response) {
        Singleton<AnalyticsService>.Instance.LogIncreaseCoins(response.chipsReward, AcquireItemSource.FRIEND_INVITE.ToString());
        UpdateFriendReferralCount();
    }

    [PacketListener]
    private void OnRecieveFriendJoinData(SM_FRIEND_INFO packet) {
        foreach (var friendInfo in packet.friendsList) {
            var foundFriend = friendsList.FirstOrDefault(x => x.PlayerId == friendInfo.id);
            if (foundFriend == null) {
                // new friend
                ApplyNewFriendsServerInfo(friendInfo);
            } else {
                newFriendToAnnounceQueue.Enqueue(friendInfo.displayName);
                foundFriend.PlayerId = friendInfo.id;
                foundFriend.Name = friendInfo.displayName;
                foundFriend.Online = friendInfo.online;
                foundFriend.endTimeStamp = GetTimeStamp(friendInfo.gameEndSecLeft);
                foundFriend.PlayerInfo = friendInfo.publicInfo;
                foundFriend.PlayerStats = friendInfo.stats;
                foundFriend.Karma = friendInfo.publicInfo.karma;
                foundFriend.mayGiveGiftTimestamp = GetTimeStamp(friendInfo.mayGiveGiftTimestampSec);
                foundFriend.pwfState = friendInfo.pwfState;
                foundFriend.pwfHostId = friendInfo.pwfHostId;
                Debug.Log("Player in game end time :" +foundFriend.timeRemainInSec);
            }
        }
        CheckForJoinedFriend();
        BroadcastUpdatedFriendsList();
    }

    [PacketListener]
    private void OnReceiveNewFriend(SM_NEW_FRIEND_DATA packet) {
        var foundFriend = friendsList.FirstOrDefault(x => x.PlayerId == packet.friendData.id);
        if (foundFriend == null) {
            foundFriend = new FriendData();
            friendsList.Add(foundFriend);
        }

        foundFriend.PlayerId = packet.friendData.id;
        foundFriend.Name = packet.friendData.displayName;
        foundFriend.Online = packet.friendData.online;
        foundFriend.endTimeStamp = GetTimeStamp(packet.friendData.gameEndSecLeft);
        foundFriend.PlayerInfo = packet.friendData.publicInfo;
        foundFriend.PlayerStats = packet.friendData.stats;
        foundFriend.mayGiveGiftTimestamp = GetTimeStamp(packet.friendData.mayGiveGiftTimestampSec);
        foundFriend.pwfState = packet.friendData.pwfState;
        foundFriend.pwfHostId = packet.friendData.pwfHostId;
        BroadcastUpdatedFriendsList();
    }

    /// <summary>
    /// Dequeues one name for the question popup; cancelling runs CheckForJoinedFriend again.
    /// </summary>
    private void ShowJoinedFriend() {
        PopupController<GenericPopupController>.Instance.ShowQuestion(LanguageManager.Instance.GetTextValue("Generic_FriendJoinTitle"),
                                                                      string.Format(LanguageManager.Instance.GetTextValue("Generic_FriendJoinMessage"), newFriendToAnnounceQueue.Dequeue()),
                                                                      LanguageManager.Instance.GetTextValue("Generic_FriendJoinButton"), LanguageManager.Instance.GetTextValue("Default_Cancel"),
                                                                      () => Singleton<LobbyService>.Instance.ShowPage(PageType.FRIENDS),
                                                                      CheckForJoinedFriend);
    }

    private void CheckForJoinedFriend() {
        if (newFriendToAnnounceQueue.Count > 0 && Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY) {
        } else if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.TABLE && MonoSingleton<CharacterManager>.Instance.MyCharacterController == null) {
        }
    }

    /// <summary>
    /// Falls back from the Facebook name to the platform social user name, and then to the in-game
    /// name.
    /// </summary>
    private string GetPlayerName() {
        Debug.Log("PWF :GetPlayerName() =======" +
                        " FB NAME : " + fbName + " GOOGLE NAME : " + Social.localUser.userName
                        );
        var name = !string.IsNullOrEmpty(fbName) ? fbName : Social.localUser.userName;

        name = !string.IsNullOrEmpty(name) ? name : GameDataContainer.PlayerData.Name;
        Debug.Log("PWF :GetPlayerName() =======" + " SOCIAL NAME : " + name);
        return name;
    }

    /// <summary>
    /// Lets a lobby view receive the lists and reward values pushed through the controller.
    /// </summary>
    public void RegisterLobbyView(ILobbyFriendsView view) {
        lobbyFriendsController.RegisterView(view);
    }

    /// <summary>
    /// Marks each matching friend as notified and saves the time, so HasInvitedFriendInLast24h is
    /// true for that id for the next day. Ids not in the list are skipped. The analytics count is
    /// the number of ids passed in, not the number matched.
    /// </summary>
    public void SendFriendNotification(params long[] friendIds) {
       
        Debug.Log("Sending friend invite to server to friend count " + friendIds.Length);
        foreach (var id in friendIds) {
            var index = friendsList.FindIndex(f => f.PlayerId == id);

            if (index != -1) {
                friendsList[index].HasNotifiedInLast24h = true;
                UpdateInviteTime(id);
            }
        }

        Debug.LogWarning("=== TODO : Update to use new packet. The old packet ( CM_INVITE_OFFLINE ) has been deleted ===");
        BroadcastUpdatedFriendsList();
        Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.INVITE_FRIEND_TO_PLAY, friendIds.Length);
    }

    public void SendAllFriendsNotifications() {
        // Targets validated friends not notified in the last 24 hours.
        SendFriendNotification(friendsList.Where(f => f.ServerValidatedFriend && !f.HasNotifiedInLast24h).Select(f => f.PlayerId).ToArray());
    }

    /// <summary>
    /// Returns a snapshot array of validated friends. Changing the returned objects changes the
    /// shared entries.
    /// </summary>
    public FriendData[] GetFriends() {
        return friendsList.Where(f => f.ServerValidatedFriend).ToArray();
    }

    /// <summary>
    /// A zero coin amount switches that reward to shells. For example inviteCoin 0 and inviteShell
    /// 5 gives SHELL 5, while inviteCoin 100 gives CHIPS 100 whatever the shell value.
    /// </summary>
    public void UpdateFBInviteRewardAmmount(int inviteCoin, int inviteShell, int referralCoin, int referralShell) {
        inviteCurrency = (inviteCoin == 0 ? CurrencyType.SHELL : CurrencyType.CHIPS);
        invite = (inviteCoin == 0 ? inviteShell : inviteCoin);

        CurrencyType referralCurrency;
        int referralAmount;
        {
            referralCurrency = referralCoin == 0 ? CurrencyType.SHELL : CurrencyType.CHIPS;
            referralAmount = referralCoin == 0 ? referralShell : referralCoin;
        }

        lobbyFriendsController.UpdateFBInviteReward(invite, inviteCurrency);
        lobbyFriendsController.UpdateFBReferralReward(referralAmount, referralCurrency);
    }

    /// <summary>
    /// Removes the request locally right after sending, without waiting for the server. No
    /// list-updated event is raised here.
    /// </summary>
    public void SendFriendInvitationResponse(long inviterId, bool accept) {
        Server.INSTANCE.SendPacket(new CM_FRIEND_INVITATION_RESPONSE() { inviterId = inviterId, accept = accept });
        friendInvitations.RemoveAll(f => f.id == inviterId);
    }

    [PacketListener]
    private void OnReceiveFriendInvitation(SM_FRIEND_INVITATION friendInvitation) {
        friendInvitations.Add(friendInvitation.inviterData);

        if (OnFriendRequestListUpdatedEvent != null) OnFriendRequestListUpdatedEvent();
    }

    [PacketListener]
    private void OnRecievePendingInvitations(SM_FRIEND_PENDING_REQUESTS pendingRequests) {
        friendInvitations.Clear();
        friendInvitations.AddRange(pendingRequests.pendingRequests);
        Debug.Log("Received friend requests: " + friendInvitations.Count);
        if (OnFriendRequestListUpdatedEvent != null && friendInvitations.Count > 0) OnFriendRequestListUpdatedEvent();
    }

    /// <summary>
    /// True when a stored tick value exists and is at most one day old. A value that cannot be
    /// parsed makes long.Parse throw.
    /// </summary>
    private bool HasInvitedFriendInLast24h(long friendId) {
        var lastInvite = PlayerPrefs.GetString(string.Format(LAST_FRIEND_INVITE_KEY, friendId), string.Empty);
        return !string.IsNullOrEmpty(lastInvite) && (DateTime.Now - new DateTime(long.Parse(lastInvite))).TotalDays <= 1;
    }

    private void UpdateInviteTime(long friendId) {
        PlayerPrefs.SetString(string.Format(LAST_FRIEND_INVITE_KEY, friendId), DateTime.Now.Ticks.ToString());
    }

    /// <summary>
    /// r is in [0, 1000) and the config rate is a percentage scaled by ten. For example rate 25
    /// gives threshold 250, a 25% chance. The rate used depends on whether the player already has
    /// any friends.
    /// </summary>
    private void OnReturnedToLobby() {
        if (GameDataContainer.PlayerData.PlayerStats.gamesPlayed < 10) return;    // no popup for first 10 games
        var r = UnityEngine.Random.Range(0, 1000);
        if (lastGameRandomFriendToInvite == null) return;
        if (r < MonoSingleton<ConfigService>.Instance.GetConfigInt(friendsList.Count > 0 ? ConfigNames.RANDOM_INVITE_TO_EXISTING_RATE : ConfigNames.RANDOM_INVITE_TO_FIRST_RATE) * 1000 / 100) {
            PopupController<PostBattleInvitePopupController>.Instance.Show(lastGameRandomFriendToInvite);
        }
    }

    [PacketListener]
    private void OnReceiveGameOverStats(SM_DEATH_MATCH_END gameOver) {
        var potentialFriends = gameOver.result.Where(r => !r.isBot && !friendsList.Exists(f => f.PlayerId == r.ownerId) && r.ownerId != GameDataContainer.PlayerData.PlayerId).ToArray();
        var numberForFriend = UnityEngine.Random.Range(0, potentialFriends.Length);
        if (numberForFriend >= 0 && numberForFriend < potentialFriends.Length)
            lastGameRandomFriendToInvite = potentialFriends[numberForFriend];
        else
            Debug.Log("failed to assign lastGameRandomFriendToInvite, potentialFriends.Length = 0");
    }

    public void SendFriendInvitation(long invitedId) {
        Server.INSTANCE.SendPacket(new CM_SEND_FRIEND_INVITATION() { invitedId = invitedId });
    }

    /// <summary>
    /// Rebroadcasts so the view can reflect the queued state.
    /// </summary>
    public void QueueToInviteFriend(long friendId) {
        queuedInvitedFriends.Add(friendId);

        BroadcastUpdatedFriendsList();
    }

    /// <summary>
    /// Clears the queued ids and rebroadcasts. With nothing queued it only logs.
    /// </summary>
    public void FireQueuedFriendInvitations() {
        if (queuedInvitedFriends.Count > 0) {
            Debug.LogFormat("=== TODO Update to use new packet. The old packet ( CM_INVITE_ONLINE ) has been deleted ===");

            queuedInvitedFriends.Clear();
            BroadcastUpdatedFriendsList();
        }
        else {
            Debug.LogFormat("==== FireQueuedFriendInvitations | Nothing to fire");
        }
    }

    private void OnReceiveGameRequest(long hostId) {
        Debug.LogFormat("==== OnReceiveGameRequest from {0} ====", hostId);
        // A host that is not in friendsList is ignored; the invite expires 20 s after it arrives.
        var host = friendsList.Find(f => f.PlayerId == hostId);
        if (host == null) return;
        // Stored as a local deadline so TryShowGameRequest can drop stale invites. Outside the
        // lobby it waits in the queue.
        gameRequests.Enqueue(new GameInvitation(hostId, host.Name, DateTime.Now.AddSeconds(20)));

        if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
            TryShowGameRequest();
    }

    /// <summary>
    /// Dequeues until one invite has more than 5 s left, raises it and stops. For example an invite
    /// received 16 s ago has 4 s left and is dropped. Nothing is dequeued while no handler is
    /// subscribed.
    /// </summary>
    private void TryShowGameRequest() {
        Debug.LogFormat("==== TryShowGameRequest | gameRequests.Count : {0} ====", gameRequests.Count);
        while (gameRequests.Count > 0 && OnReceivedGameRequest != null) {
            var request = gameRequests.Dequeue();
            if ((request.InvitationExpireTime - DateTime.Now).TotalSeconds > 5) {
                OnReceivedGameRequest(request);
                break;
            }
        }
    }

    /// <summary>
    /// Rejecting moves on to the next queued invite that is still valid.
    /// </summary>
    public void RejectGameRequest() {
        TryShowGameRequest();
    }

    [PacketListener]
    private void OnFriendLoggedIn(SM_FRIEND_LOGGED_IN loggedIn) {
        var friend = friendsList.Find(f => f.PlayerId == loggedIn.friendId);
        if (friend != null) {
            friend.Online = true;
            BroadcastUpdatedFriendsList();
        }
    }

    [PacketListener]
    private void OnFriendLoggedOut(SM_FRIEND_LOGGED_OUT loggedOut) {
        var friend = friendsList.Find(f => f.PlayerId == loggedOut.friendId);
        if (friend != null) friend.Online = false;
        BroadcastUpdatedFriendsList();
    }
}
}
