/*
 * Game-specific login service that authenticates with the master server and handles update
 * prompts. Start registers for global events and server packets, then calls Login.
 * AttemptToAuthenticate, which overrides the base login flow, picks the Server call for the
 * platform. Server packets drive three things: the optional-update popup, held back for 24 hours
 * after "later" through a PlayerPrefs timestamp; the reward-after-update message; and hiding the
 * disconnection popup. A forced update shows a one-button prompt that opens the store.
 */
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.EventDispatcher;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.AndroidPlugin.Events;
using BranoVex.Auth;
using System.Collections;
using GameAnalyticsSDK.Utilities;
using System;
using EatMe.Scripts.Util;


namespace EatMe.Auth
{
    public class EatMeAuthService : LoginService
    {
        /// <summary>
        /// Localization keys passed to LanguageManager; the reward text is used as a format string
        /// that receives the reward amount as {0}.
        /// </summary>
        const string UPDATE_AVAILABLE_TITLE_KEY = "update_available_title";
        const string UPDATE_AVAILABLE_DESC_KEY = "update_available_desc";
        const string UPDATE_AVAILABLE_REWARD_KEY = "update_available_reward";
        const string UPDATE_REQUIRED_TITLE_KEY = "update_require_title";
        const string UPDATE_REQUIRED_DESC_KEY = "update_require_desc";
        const string UPDATE_LATER_KEY = "button_update_later";
        const string UPDATE_NOW_KEY = "button_update_now";
        const string UPDATE_SUCCESSFUL_TITLE_KEY = "update_successful_title";
        const string UPDATE_SUCCESSFUL_DESC_KEY = "update_successful_desc";
        /// <summary>
        /// PlayerPrefs key holding, as a string, the DateTime ticks of the last time the player
        /// chose "later".
        /// </summary>
        const string LAST_UPDATE_LATER_TIME_KEY = "last_update_later";

        /// <summary>
        /// Reward offered for updating; it is taken from SM_CLIENT_UPDATE_AVAIL and cleared when
        /// SM_CLIENT_UPDATE_REWARD arrives.
        /// </summary>
        int updateReward = 0;
        /// <summary>
        /// Set while a popup is scheduled but not yet shown, so repeated packets in that window do
        /// not schedule a second one.
        /// </summary>
        bool isRequestedUpdatePopup = false;

        protected override void Start()
        {
            base.Start();

            // Registering first means the listener methods below are already hooked when the login
            // request goes out.
            GlobalEventDispatcher.GED.AddEventListener(this);
            Server.INSTANCE.RegisterPacketListeners(this);

            Debug.Log("#auth Attempting to Login!");
            Login();
        }

        [PacketListener]
        void OnReceiveAuthResponse(SM_MASTER_AUTH_RESPONSE packet)
        {
            Debug.Log("#auth Received Auth response " + packet.authResponse);

            var isSuccess = packet.authResponse == MasterAuthResponse.SUCCESS;

            if (isSuccess)
            {
                // Only a successful auth hides the disconnect popup; any other response leaves it
                // as it is.
                PopupController<DisconnectPopupController>.Instance.Hide();
            }
        }

        [EventListener]
        void OnDisconnectedFromMaster(BranoVex.Network.Event.EventDisconnectedFromMasterServer evt)
        {
            MonoSingleton<EatMe.Popup.PopupManager>.Instance.ShowDisconnectionPopup();
        }

        [EventListener]
        void OnEventQuettraPortraitReceived(EventQuettraPortraitReceived evnt)
        {
            // The portrait arrives as a JSON string, which MiniJSON decodes into a Hashtable whose
            // keys map one-to-one onto PlayerPortrait fields.
            Hashtable hashtable = (Hashtable)GA_MiniJSON.JsonDecode(evnt.Portrait);
            // An absent string key becomes null. Each of the six list keys must hold a JSON array
            // of strings, because a missing key makes the ArrayList cast null and ToArray then
            // throws.
            Server.INSTANCE.SendPacket(new CM_QUETTRA_PORTRAIT
            {
                portrait = new PlayerPortrait
                {
                    gender = (string)hashtable["gender"],
                    mcc = (string)hashtable["mcc"],
                    mnc = (string)hashtable["mnc"],
                    carrier = (string)hashtable["carrier"],
                    age = (string)hashtable["age"],
                    locale = (string)hashtable["locale"],
                    device = (string)hashtable["device"],
                    googleAdId = (string)hashtable["googleAdId"],
                    country = (string)hashtable["country"],
                    city = (string)hashtable["city"],
                    lifeStages = ((ArrayList)hashtable["lifeStages"]).ToArray(typeof(string)) as string[],
                    categories = ((ArrayList)hashtable["categories"]).ToArray(typeof(string)) as string[],
                    interests = ((ArrayList)hashtable["interests"]).ToArray(typeof(string)) as string[],
                    brands_strong = ((ArrayList)hashtable["brands_strong"]).ToArray(typeof(string)) as string[],
                    brands_medium = ((ArrayList)hashtable["brands_medium"]).ToArray(typeof(string)) as string[],
                    brands_weak = ((ArrayList)hashtable["brands_weak"]).ToArray(typeof(string)) as string[]
                }
            });
        }

        [EventListener]
        void OnEventUpdateAvailable(BranoVex.Network.Event.EventUpdateAvailable evnt)
        {
        }

        [EventListener]
        void OnEventForceUpdateRequired(BranoVex.Network.Event.EventForceUpdateRequired evnt)
        {
            // Only the "update now" button is offered, so the popup's single action opens the
            // store page.
            PopupController<GenericPopupController>.Instance.ShowMessage(
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_REQUIRED_TITLE_KEY),
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_REQUIRED_DESC_KEY),
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_NOW_KEY),
                                                            OnRequestUpdateNow
                                                         );
        }

        [PacketListener]
        void OnRewardCoinReceivedAfterUpdate(SM_CLIENT_UPDATE_REWARD packets)
        {
            // Zeroing the reward means a later available-update popup uses the plain description
            // text unless a new reward arrives.
            updateReward = 0;
            PopupController<GenericPopupController>.Instance.ShowMessage(
                                                                    SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_SUCCESSFUL_TITLE_KEY),
                                                                    SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_SUCCESSFUL_DESC_KEY),
                                                                    string.Empty,
                                                                    null
                                                           );
        }

        [PacketListener]
        void OnAvailableUpdateDataReceived(SM_CLIENT_UPDATE_AVAIL packets)
        {
            updateReward = packets.reward;

            RequestUpdatePopup();
        }

        void OnRequestUpdateNow()
        {
            // Opens the store page for this app's own bundle identifier.
            NPBinding.Utility.OpenStoreLink(NPBinding.Utility.GetBundleIdentifier());
        }

        void OnRequestUpdateLater()
        {
            // Storing the current ticks starts the 24-hour quiet period checked in
            // RequestUpdatePopup. Save writes PlayerPrefs to disk at once instead of waiting for
            // the app to quit.
            UnityEngine.PlayerPrefs.SetString(LAST_UPDATE_LATER_TIME_KEY, DateTime.Now.Ticks.ToString());
            UnityEngine.PlayerPrefs.Save();
        }

        void RequestUpdatePopup()
        {
            if (!isRequestedUpdatePopup)
            {
                var lastUpdateLaterTimeStr = UnityEngine.PlayerPrefs.GetString(LAST_UPDATE_LATER_TIME_KEY, string.Empty);
                // With no stored value the ticks default to 0, which is DateTime's minimum, so the
                // 24-hour check always passes the first time.
                var lastUpdateLaterTime = string.IsNullOrEmpty(lastUpdateLaterTimeStr) ? 0 : long.Parse(lastUpdateLaterTimeStr);
                var lastTime = new DateTime(lastUpdateLaterTime);

                // Example: "later" pressed at 10:00 and a packet at 09:00 the next day gives 23
                // hours, so no popup; a packet at 10:00 or later shows one.
                if ((DateTime.Now - lastTime).TotalHours >= 24)
                {
                    isRequestedUpdatePopup = true;
                    // The flag is set before the popup is deferred to the end of the frame, which
                    // blocks duplicate scheduling until ShowUpdatePopup runs.
                    MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartWaitForEndOfFrame(ShowUpdatePopup);
                }
            }
        }

        void ShowUpdatePopup()
        {
            // The reward text is chosen only when updateReward is above zero; either text is
            // formatted with updateReward as its argument.
            PopupController<GenericPopupController>.Instance.ShowQuestion(
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_AVAILABLE_TITLE_KEY),
                                                            string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(updateReward > 0 ? UPDATE_AVAILABLE_REWARD_KEY : UPDATE_AVAILABLE_DESC_KEY), updateReward),
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_NOW_KEY),
                                                            SmartLocalization.LanguageManager.Instance.GetTextValue(UPDATE_LATER_KEY),
                                                            OnRequestUpdateNow,
                                                            OnRequestUpdateLater
                                                         );
            // Cleared after showing, so a later SM_CLIENT_UPDATE_AVAIL can schedule the popup
            // again once the 24-hour check allows it.
            isRequestedUpdatePopup = false;
        }

        protected override void AttemptToAuthenticate(LoginType device, string accessToken, string userId = "")
        {
            Debug.Log("#auth AttemptToAuthenticate with: " + device);
            // A login type not listed here falls through without sending anything.
            switch (device)
            {
                case LoginType.GAME_CENTER:
                    AuthenticateGameCenter(accessToken);
                    break;
                case LoginType.DEVICE:
                    AuthenticateDevice(accessToken);
                    break;
                case LoginType.GOOGLE_PLAY_GAMES:
                    AuthenticateGooglePlayGames(accessToken, userId);
                    break;
                case LoginType.Facebook:
                    AuthenticateFacebook(accessToken);
                    break;
            }
        }

        private void AuthenticateGameCenter(string accessToken)
        {
            Debug.Log("#auth Sending game center auth");
            Server.INSTANCE.GameCenterLogin(accessToken, TargetUrl, getFriendToJoinId());
        }

        private void AuthenticateDevice(string accessToken)
        {
            Debug.Log("#auth Sending device auth");
            // The device login does not pass accessToken on.
            Server.INSTANCE.DeviceLogin(TargetUrl, getFriendToJoinId());
        }

        private void AuthenticateGooglePlayGames(string accessToken, string userId)
        {
            Debug.Log("#auth Sending google play game auth userId: " + userId);
            Server.INSTANCE.GooglePlayGamesLogin(accessToken, userId, TargetUrl, getFriendToJoinId());
        }

        private void AuthenticateFacebook(string accessToken)
        {
            Debug.Log("#auth Sending facebook auth");
            Server.INSTANCE.FBLogin(accessToken, TargetUrl, getFriendToJoinId());
        }

        /// <summary>
        /// Returns the base class's FriendToJoinId, which every login call above passes along.
        /// </summary>
        private long getFriendToJoinId()
        {
            return FriendToJoinId;
        }
    }
}
