/*
 * Drives player login: it remembers in PlayerPrefs which route was used last (device id, Google
 * Play Games, Game Center or Facebook), takes that route again on Login, and passes the resulting
 * credential to the subclass's AttemptToAuthenticate for the game server. Start must run first. It
 * restores the stored route, creates the social service, starts Facebook SDK init and hooks the
 * master-server disconnect and reconnect events. A failed social-platform login falls back to
 * device login by rewriting the stored route and calling Login again. Facebook connection is
 * tracked apart from the login state, in ConnectedToFacebook, and is broadcast through
 * OnFacebookConnectUpdate. After Start, every login state change goes through
 * UpdateLoginCurrentState, which raises OnLoginStateUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.FriendList;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Facebook.Unity;
using BranoVex.Auth.SocialAPI;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = BranoVex.Util.Debug;
using IResult = Facebook.Unity.IResult;

namespace BranoVex.Auth
{
    public abstract class LoginService : MonoSingleton<LoginService>
    {
        /// <summary>
        /// PlayerPrefs key holding the LoginType member name as text, so renaming an enum member
        /// makes an existing stored value unparseable on the next start.
        /// </summary>
        private const string LAST_LOGIN_TYPE_KEY = "LAST_LOGIN_TYPE";
        /// <summary>
        /// PlayerPrefs key that is written as 1 on the first successful Facebook connect and is
        /// only tested for presence, in InviteFriendsPopup.
        /// </summary>
        private const string LOGGED_INTO_FB = "HAS_LOGGED_INTO_FB";
        
        /// <summary>
        /// Localization keys for the social-login popup built in ShowLoginSocialPopup; they must
        /// match entries in the language files.
        /// </summary>
        private const string LOGIN_SOCIAL_TITLE_KEY = "login_social_title";
        private const string LOGIN_SOICAL_DESC_KEY = "login_social_desc";
        private const string LOGIN_SOICAL_FACEBOOK_KEY = "login_social_facebook";
        private const string LOGIN_SOCIAL_REJUCTED_KEY = "login_social_rejected";
        private const string LOGIN_SOCIAL_PLATFORM_KEY = "login_social_platform_gp"; 
   
        /// <summary>
        /// Progress of one login attempt: LOGGING_INTO_SOCIAL_SERVICE is declared but never set in
        /// this class; the others are set through UpdateLoginCurrentState.
        /// </summary>
        public enum LoginState
        {
            LOGGED_OUT = 0,
            LOGGING_INTO_SOCIAL_SERVICE = 1,
            AUTHENTICATING_WITH_SERVER = 2,
            LOGGED_IN = 3,
            LOGIN_FAILED = 4,
            LOGIN_CANCELED = 5,
        }
        
        /// <summary>
        /// Route used to authenticate; persisted by name, not by number, through
        /// LAST_LOGIN_TYPE_KEY.
        /// </summary>
        protected enum LoginType
        {
            DEVICE = 0,
            GOOGLE_PLAY_GAMES = 1,
            GAME_CENTER = 2,
            Facebook = 3
        }

        public event Action<LoginState> OnLoginStateUpdated;
        public event Action<List<FriendData>> OnSocialFriendListReceived;
        public event Action<List<IAchievement>> OnAchievementDataReceived;

        public event Action OnConnectedToSocialNetwork;
        /// <summary>
        /// Raised with true only when a connect succeeds and an access token exists, and with false
        /// only from DisconnectFacebook; a cancelled or failed connect raises nothing.
        /// </summary>
        public event Action<bool> OnFacebookConnectUpdate;

        /// <summary>
        /// Route of the last login attempt, kept in step with PlayerPrefs by UpdateLastLoginType;
        /// Login branches on it.
        /// </summary>
        private LoginType LastLoginType;
        /// <summary>
        /// Friend to join after login; ClearJoinFriendInfo resets it to -1.
        /// </summary>
        public long FriendToJoinId { get; private set; }

        protected string TargetUrl { get; private set; }

        /// <summary>
        /// Read permissions requested by FB.LogInWithReadPermissions in ConnectToFacebook.
        /// </summary>
        public string[] FacebookLoginScope = {
                                                  "email",
                                                  "user_friends",
                                                  "public_profile"
                                            };

        /// <summary>
        /// Implemented by the subclass to send the credential to the game server: the device id for
        /// DEVICE, the access token for Facebook, and the server auth code plus the platform user
        /// id for social platforms.
        /// </summary>
        protected abstract void AttemptToAuthenticate(LoginType loginType, string uniqueIdUserId, string userId = "");

        private ISocialService socialService;

        public LoginState CurrentLoginState { get; private set; }

        public bool IsLoggedInToSocialService
        {
            get { return socialService != null && socialService.Authenticated; }
        }

        public bool IsLoggedInToFacebook
        {
            get
            {
                Debug.Log("~~~~~~~~LastLoginType " + LastLoginType);
                // True only when the SDK connection is up and the last login went through
                // Facebook; a Facebook link made while logged in by device returns false.
                return ConnectedToFacebook && LastLoginType == LoginType.Facebook;
            }
        }

        public string DefaultPlayerName
        {
            get { return socialService != null ? socialService.DefaultPlayerName : string.Empty; }
        }

        public long PlayerId { get; private set; }

        public bool ConnectedToFacebook { get; private set; }

        public bool LobbyFbButtonClicked;

        /// <summary>
        /// The order matters: the stored route must be loaded before anything reads LastLoginType,
        /// and the state is set directly here, so OnLoginStateUpdated is not raised for this first
        /// LOGGED_OUT.
        /// </summary>
        protected virtual void Start()
        {
            LoadLastLogin();
            SetupSocialService();
            InitializeFB();

            CurrentLoginState = LoginState.LOGGED_OUT;

            Server.INSTANCE.GetMasterServerConnection().OnJustDisconnectedEvent += OnMasterDisconnected;
            Server.INSTANCE.GetMasterServerConnection().OnReconnectionEvent += OnMasterReconnection;
        }

        #region FB Methods

        private bool IsWaitForLoginFacebookAfterInitCompleted;

        /// <summary>
        /// FB.Init is asynchronous, so the first call only starts it and leaves the status to
        /// InitCallback; on a later call with the SDK ready, WebGL builds are marked connected at
        /// once.
        /// </summary>
        private void InitializeFB()
        {
            if (!FB.IsInitialized)
            {
                Debug.Log("FB Initialize");
                FB.Init(InitCallback);
                return;
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                UpdateFacebookConnectStatus(true, false);
            }
        }

        /// <summary>
        /// Once the SDK is ready, an existing session marks Facebook connected; otherwise a connect
        /// waiting on init runs, with the flag cleared first so that it runs only once.
        /// </summary>
        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                Debug.Log("FB InitCallback");
                if (FB.IsLoggedIn)
                {
                    UpdateFacebookConnectStatus(true, false);
                }
                else if (IsWaitForLoginFacebookAfterInitCompleted)
                {
                    IsWaitForLoginFacebookAfterInitCompleted = false;
                    ConnectToFacebook(false);
                }
            }
            else
            {
                Debug.Log("FB Failed to Initialize the Facebook SDK");
            }
        }

        /// <summary>
        /// Sole path for state changes after Start, so listeners see each transition in order.
        /// </summary>
        private void UpdateLoginCurrentState(LoginState state)
        {
            Debug.Log("Login State update: " + state);

            CurrentLoginState = state;

            if(OnLoginStateUpdated != null)
            {
                OnLoginStateUpdated(state);
            }
        }

        #endregion

        /// <summary>
        /// The friend-list handler is attached after Initialize, and friend lists go on to
        /// OnSocialFriendListReceived through OnSocialFriendListLoaded.
        /// </summary>
        private void SetupSocialService()
        {
            socialService = new GPGService();

            if (socialService != null)
            {
                socialService.Initialize();
                socialService.OnFriendDataRecieved += OnSocialFriendListLoaded;
            }
        }

        /// <summary>
        /// Updates the field and PlayerPrefs together so the next session's Login takes the same
        /// route.
        /// </summary>
        private void UpdateLastLoginType(LoginType loginType)
        {
            Debug.Log("#auth UpdateLastLoginType to: " + loginType);

            LastLoginType = loginType;
            PlayerPrefs.SetString(LAST_LOGIN_TYPE_KEY, LastLoginType.ToString());
        }

        /// <summary>
        /// With no stored value, for example on a fresh install, the route starts as DEVICE, which
        /// Login treats as device-id authentication.
        /// </summary>
        private void LoadLastLogin()
        {
            if (PlayerPrefs.HasKey(LAST_LOGIN_TYPE_KEY))
            {
                UpdateLastLoginType(EnumUtil.ParseEnum<LoginType>(PlayerPrefs.GetString(LAST_LOGIN_TYPE_KEY)));
            }
            else
            {
                UpdateLastLoginType(LoginType.DEVICE);
            }
        }

        public void LoginCanceledByUser()
        {
            UpdateLoginCurrentState(LoginState.LOGIN_CANCELED);
        }

        /// <summary>
        /// Logs out first if already logged in, then picks the route from LastLoginType. Social and
        /// Facebook routes set AUTHENTICATING_WITH_SERVER later in their own callbacks, while the
        /// device branch sets it at once.
        /// </summary>
        public void Login()
        {
            Debug.Log("#auth Attemping to login with: " + LastLoginType);

            if (CurrentLoginState == LoginState.LOGGED_IN)
            {
                Debug.Log("#auth currently logged in, logging out first");
                Logout();
            }

            if (socialService == null ||
                LastLoginType == LoginType.DEVICE)
            {
                // WebGL has no device-id path, so a DEVICE route there goes to Facebook instead.
                if (Application.platform != RuntimePlatform.WebGLPlayer)
                {
                    AttemptToAuthenticate(LoginType.DEVICE, Server.INSTANCE.AuthServer.GetDeviceId());
                }
                else
                {
                    LoginToFacebook();
                }
                UpdateLoginCurrentState(LoginState.AUTHENTICATING_WITH_SERVER);
            }
            else
            {
                if (LastLoginType == LoginType.Facebook)
                {
                    LoginToFacebook();
                }
                else
                {
                    LoginToSocialPlatform();
                }
            }
        }

        /// <summary>
        /// When already connected, this records Facebook as the route and authenticates with the
        /// current access token. Otherwise it subscribes a one-shot handler, starts the SDK login,
        /// and on a true notification calls itself again; by then ConnectedToFacebook is true, so
        /// the second call authenticates.
        /// </summary>
        public void LoginToFacebook()
        {
            if (ConnectedToFacebook)
            {
                UpdateLastLoginType(LoginType.Facebook);
                AttemptToAuthenticate(LoginType.Facebook, AccessToken.CurrentAccessToken.TokenString);
            }
            else
            {
                Action<bool> callback = null;
                // The handler detaches itself before acting, so a later connect does not start a
                // second login.
                callback = (isConnected) =>
                           {
                               if(OnFacebookConnectUpdate != null)
                               {
                                   OnFacebookConnectUpdate -= callback;
                               }
                               if (isConnected)
                               {
                                   LoginToFacebook();
                               }
                           };
                OnFacebookConnectUpdate += callback;
                ConnectToFacebook(false);
            }
        }

        /// <summary>
        /// Already-authenticated sessions go straight to the token step, because
        /// GPGService.AttemptToLogin throws when the user is already authenticated.
        /// </summary>
        public void LoginToSocialPlatform()
        {
            if (CurrentLoginState == LoginState.LOGGED_IN)
            {
                Debug.Log("#auth LoginToSocialPlatform logout");
                Logout();
            }
            if (socialService != null)
            {
                if (socialService.Authenticated)
                {
                    Debug.Log("#auth LoginToSocialPlatform already authenticated");

                    OnSuccessfulMobileSocialNetworkConnection();
                }
                else
                {
                    Debug.Log("#auth LoginToSocialPlatform attempting to auth");

                    socialService.AttemptToLogin((success) =>
                                                 {
                                                     if (success)
                                                     {
                                                         OnSuccessfulMobileSocialNetworkConnection();
                                                     }
                                                     else
                                                     {
                                                         OnSocialLoginFailed();
                                                     }
                                                 });
                }
            }
        }

        /// <summary>
        /// The route is set to DEVICE before Login is called, so the retry takes the device branch
        /// instead of trying the social platform again.
        /// </summary>
        private void OnSocialLoginFailed()
        {
            Debug.Log("#auth Failed to authenticate social service: " + CurrentLoginState + ", defaulting to device login");

            UpdateLastLoginType(LoginType.DEVICE);
            UpdateLoginCurrentState(LoginState.LOGIN_FAILED);
            Login();
        }

        /// <summary>
        /// Login is called again only from LOGGED_OUT or LOGIN_FAILED; the disconnection popup is
        /// shown and reconnection unblocked in every case.
        /// </summary>
        public void RetryLogin()
        {
            if (CurrentLoginState == LoginState.LOGGED_OUT || CurrentLoginState == LoginState.LOGIN_FAILED)
            {
                Login();
            }

            PopupManager.Instance.ShowDisconnectionPopup();
            //如果主动发起重连，则吧断线重连置为阻塞false
            Server.INSTANCE.GetMasterServerConnection().SetReconnectionBlocked(false);
        }

        public void LogoutSocialPlatform()
        {
            socialService.SocialLogout();
        }

        /// <summary>
        /// Android maps to GOOGLE_PLAY_GAMES and every other platform to GAME_CENTER. A session
        /// under a different route is logged out before the new route is stored and a server auth
        /// code is requested.
        /// </summary>
        private void OnSuccessfulMobileSocialNetworkConnection()
        {
            var targetLoginType = Application.platform == RuntimePlatform.Android
                                      ? LoginType.GOOGLE_PLAY_GAMES
                                      : LoginType.GAME_CENTER;

            if (CurrentLoginState == LoginState.LOGGED_IN && targetLoginType != LastLoginType)
            {
                Debug.Log("#auth OnSuccessfulMobileSocialNetworkConnection Loggin out of: " + LastLoginType);
                Logout();
            }

            Debug.Log("#auth Successfully logged into " + targetLoginType +
                     ". Now attempting to authenticate with our server...");

            UpdateLastLoginType(targetLoginType);

            socialService.GetServerAuthToken((accessCode) =>
                                             {
                                                 Debug.Log("#auth Google Server auth code :: " + accessCode);

                                                 // An empty or null auth code counts as a failed
                                                 // social login, which falls back to device login.
                                                 if (string.IsNullOrEmpty(accessCode))
                                                 {
                                                     OnSocialLoginFailed();
                                                 }
                                                 else
                                                 {
                                                     socialService.GetAchievementData();
                                                     // LastLoginType was set to the target route just
                                                     // above, so the server sees the platform route
                                                     // together with the platform user id.
                                                     AttemptToAuthenticate(LastLoginType, accessCode, socialService.UserId);
                                                     UpdateLoginCurrentState(LoginState.AUTHENTICATING_WITH_SERVER);

                                                     if (OnConnectedToSocialNetwork != null)
                                                     {
                                                         OnConnectedToSocialNetwork();
                                                     }
                                                 }
                                             });
        }

        public void OnMasterDisconnected()
        {
            PopupManager.Instance.ShowDisconnectionPopup();
        }

        public void OnMasterReconnection()
        {
            PopupManager.Instance.ShowDisconnectionPopup();
        }


        public void ShowSocialLeaderboard(string leaderboardId)
        {
            if (socialService != null)
            {
                socialService.ShowLeaderboard(leaderboardId);
            }
        }

        public void GetFriendDataList()
        {
            if (socialService != null)
            {
                socialService.GetFriendDataList();
            }
        }

        /// <summary>
        /// The lobby flag is only passed on from the dialog path; an existing SDK session reports
        /// the connect with the flag false. A dialog error is only logged, ConnectedToFacebook is
        /// left unchanged and no event is raised.
        /// </summary>
        public void ConnectToFacebook(bool lobbyFbButtonClicked)
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB already connected");
                UpdateFacebookConnectStatus(true, false);
            }
            else
            {
                Debug.Log("FB LogInWithReadPermissions");
                FB.LogInWithReadPermissions(FacebookLoginScope,
                                             (result) =>
                                             {
                                                 if(string.IsNullOrEmpty(result.Error))
                                                 {
                                                    Debug.Log("#FB result.cancelled :: " + result.Cancelled);
                                                    // A cancelled dialog passes false, which marks
                                                    // Facebook disconnected without notifying listeners.
                                                    UpdateFacebookConnectStatus(!result.Cancelled, lobbyFbButtonClicked);
                                                 }
                                                 else
                                                 {
                                                    Debug.LogWarningFormat("FB ConnectToFacebook ERROR : {0}", result.Error);
                                                 }
                                             });
            }
        }

        /// <summary>
        /// The flag is set before the token check, so with a missing token ConnectedToFacebook
        /// stays true while the server update, the PlayerPrefs marker and the event are skipped.
        /// </summary>
        private void UpdateFacebookConnectStatus(bool connected, bool lobbyFbButtonClicked)
        {
            ConnectedToFacebook = connected;

            if(connected)
            {
                if (AccessToken.CurrentAccessToken != null)
                {
                    Debug.Log("### FB CONNECT " + AccessToken.CurrentAccessToken.UserId);

                    // The game server is told the Facebook user id on every successful connect,
                    // including a session restored at startup.
                    Server.INSTANCE.SendPacket(new CM_UPDATE_FACEBOOK_ID {facebookId = AccessToken.CurrentAccessToken.UserId});
                    LobbyFbButtonClicked = lobbyFbButtonClicked;
                    PlayerPrefs.SetInt(LOGGED_INTO_FB, 1);
                    if (OnFacebookConnectUpdate != null)
                    {
                        OnFacebookConnectUpdate(connected);
                    }
                }
                else
                {
                    Debug.LogError("#FB AccessToken is Null when FB connected is true");
                }
            }
        }

        public void DisconnectFacebook()
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
                if (OnFacebookConnectUpdate != null)
                {
                    OnFacebookConnectUpdate(false);
                }
            }
        }

        /// <summary>
        /// Requests an app invite aimed at friends who do not use the app yet, with 25 as the
        /// maximum number of recipients.
        /// </summary>
        public void SendAppRequestToFbFriends()
        {
            List<object> filters = new List<object> {"app_non_users"};
            FB.AppRequest("Eat me",
                          null,
                          filters,
                          null,
                          25,
                          string.Empty,
                          string.Empty,
                          (result) =>
                          {
                              if (result.ResultDictionary != null)
                              {
                                  var invitedFbIds = new List<string>();
                                  foreach (var pair in result.ResultDictionary)
                                  {
                                      // Any result key containing "to" is read as a
                                      // comma-separated id list; for example the value "11,22"
                                      // adds the two ids 11 and 22.
                                      if (!string.IsNullOrEmpty(pair.Key) && pair.Key.Contains("to"))
                                      {
                                          foreach (var id in pair.Value.ToString().Split(','))
                                          {
                                            invitedFbIds.Add(id);
                                          }
                                      }
                                  }

                                  // A request that is cancelled or sent to nobody produces no ids,
                                  // so no packet or analytics event is sent.
                                  if (invitedFbIds.Count > 0)
                                  {
                                      Debug.Log("Sending cm_fb_invites_request to: " + EnumerableUtil.PrintToString(invitedFbIds));

                                      CM_FB_INVITES_REQUEST packet = new CM_FB_INVITES_REQUEST
                                      {
                                          invitedFbFriendIds = invitedFbIds.ToArray()
                                      };

                                      Server.INSTANCE.SendPacket(packet);

                                      Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.INVITE_FRIEND_THROUGH_FB, invitedFbIds.Count);
                                  }
                              }
                          });
        }

        /// <summary>
        /// Scores are dropped when the social service is missing or not authenticated.
        /// </summary>
        public void ReportLeaderboardScore(string leaderboardId, long score)
        {
            if (socialService != null && socialService.Authenticated)
            {
                socialService.UpdateLeaderboardScore(leaderboardId, score);
            }
        }

        public void ReportFacebookConnectScore(long score)
        {
            if (FB.IsLoggedIn)
            {
            }
        }

        /// <summary>
        /// Progress is dropped when the social service is missing or not authenticated, and the
        /// callback is then never invoked.
        /// </summary>
        public void ReportProgress(AchievementData aData, double value, Action<bool> callback) {
            if(socialService != null && socialService.Authenticated) {
                socialService.ReportProgress(aData, value, callback);
            }
        }
        public void ShowAchievements()
        {
            if (socialService != null)
            {
                socialService.ShowAchievementsUI();
            }
        }

        /// <summary>
        /// The state is set to LOGGED_OUT before the server disconnect, so listeners see the logout
        /// first; clearAuthData is passed straight to the server.
        /// </summary>
        public void Logout(bool clearAuthData = true)
        {
            UpdateLoginCurrentState(LoginState.LOGGED_OUT);

            Server.INSTANCE.Disconnect(clearAuthData);
        }

        private void OnSocialFriendListLoaded(List<FriendData> socialFriendList)
        {
            Debug.Log("PWF LoginService :: OnSocialFriendListReceived() :: Nos." + socialFriendList.Count);
            OnSocialFriendListReceived(socialFriendList);
        }

        #region Achievement

        /// <summary>
        /// Reports -1 without a social-service login, the same value GPGService passes back when
        /// not authenticated.
        /// </summary>
        public void GetCompletedAchievementCount(Action<int> callback)
        {
            if (IsLoggedInToSocialService)
            {
                socialService.GetCompletedAchievementCount(callback);
                return;
            }

            Debug.Log("[LoginService] Failed to get completed achievement count due to does not login to Social Service");
            callback(-1);
        }
        #endregion 

        public void SetFriendToJoin(long friendToJoin, string targetUrl)
        {
            FriendToJoinId = friendToJoin;
            TargetUrl = targetUrl;
        }

        /// <summary>
        /// Local id resets to -1 while the server-side id resets to 0.
        /// </summary>
        public void ClearJoinFriendInfo()
        {
            FriendToJoinId = -1;
            TargetUrl = null;
            Server.INSTANCE.AuthServer.FriendToJoinId = 0;
        }

        /// <summary>
        /// Three-button popup: Facebook login, platform login and a third button that carries no
        /// callback.
        /// </summary>
        public void ShowLoginSocialPopup()
        {
            GenericPopupController popupController = PopupController<GenericPopupController>.Instance;

            string title = LanguageManager.Instance.GetTextValue(LOGIN_SOCIAL_TITLE_KEY);
            string message = LanguageManager.Instance.GetTextValue(LOGIN_SOICAL_DESC_KEY);
            GenericButtonData firstButtonData = new GenericButtonData
                                                {
                                                    color = ButtonColor.FACEBOOK,
                                                    text = LanguageManager.Instance.GetTextValue(LOGIN_SOICAL_FACEBOOK_KEY),
                                                    callback = LoginToFacebook
                                                };
            GenericButtonData secondButtonData = new GenericButtonData
                                                 {
                                                     color = ButtonColor.GOOGLE,
                                                     text = LanguageManager.Instance.GetTextValue(LOGIN_SOCIAL_PLATFORM_KEY),
                                                     callback = LoginToSocialPlatform
                                                 };
            GenericButtonData thirdButtonData = new GenericButtonData
                                                {
                                                    color = ButtonColor.RED,
                                                    text = LanguageManager.Instance.GetTextValue(LOGIN_SOCIAL_REJUCTED_KEY)
                                                };

            popupController.ShowPopup(title, message, firstButtonData, secondButtonData, thirdButtonData);
        }

        /// <summary>
        /// Shown only if this device has never connected Facebook, is not WebGL and the player has
        /// played at least the configured number of battles. Any currency other than COIN is named
        /// as shells.
        /// </summary>
        public void InviteFriendsPopup()
        {
            LobbyFbButtonClicked = false;
            if (!PlayerPrefs.HasKey(LOGGED_INTO_FB) && Application.platform != RuntimePlatform.WebGLPlayer && GameDataContainer.PlayerData.PlayerStats.gamesPlayed >= ConfigService.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND))
            {
                var friendsService = Singleton<FriendService>.Instance;
                var friendsCount = friendsService.FriendsCount;
                var currencyAmount = friendsService.invite;
                var inviteCurrency = friendsService.inviteCurrency == CurrencyType.COIN
                                     ? "coins"
                                     : "shells";

                // With friends the text is formatted with the friend count, reward amount and
                // currency; with none, only the amount and currency.
                string subTileText = friendsCount > 0 ? string.Format(LanguageManager.Instance.GetTextValue("Has_Friends_FB_Invite"), friendsCount, currencyAmount, inviteCurrency) : string.Format(LanguageManager.Instance.GetTextValue("No_Friends_FB_Invite"), currencyAmount, inviteCurrency);

                PopupController<GenericPopupController>.Instance.ShowQuestion(
                                                              "Facebook Friends",
                                                              subTileText,
                                                              "Invite now!",
                                                              "Later",
                                                              () =>
                                                              {
                                                                  Singleton<EatMe.UI.Lobby_2_0.LobbyController>.Instance.ChangePageFromOutside(PageType.FRIENDS);
                                                              },
                                                              null);
            }
        }
    }
}
