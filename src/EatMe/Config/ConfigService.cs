/*
 * Keeps the game's settings in one dictionary keyed by ConfigNames, with values of mixed types:
 * strings read from PlayerPrefs, and raw numbers, bools and enums from the server. Awake seeds the
 * dictionary with client defaults, loads the build config asset, registers for packets and stamps
 * the client version into GameAnalytics. A later SM_GAME_SETTINGS packet overwrites many entries.
 * For user-facing choices, a value the player has stored still wins and the packet value is only
 * the fallback. The typed getters turn each stored object into a string and parse it, so the
 * string and raw forms read back alike.
 */
using UnityEngine;
using System.Collections.Generic;
using BranoVex.Network;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.Movement;
using BranoVex.Audio;
using EatMe.UI.Game;
using GameAnalyticsSDK;
using BranoVex.Network.Packets;
using BranoVex.Config;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Config
{
    /// <summary>
    /// A MonoSingleton, so Awake runs once the component is alive, and other code reaches it
    /// through Instance.
    /// </summary>
    public class ConfigService : EatMe.Scripts.Util.MonoSingleton<ConfigService>
    {
        /// <summary>
        /// A Resources-relative path with no file extension, as Resources.Load expects.
        /// </summary>
        private const string BUILD_CONFIG_PATH = "Config/CallezaTollBoxConfig";
        /// <summary>
        /// Resources.Load returns null when no asset of this type sits at the path, and Awake then
        /// fails at the version loop.
        /// </summary>
        public BranoVexConfig Config { get; private set; }

        //=============================================================================
        public SupportInfo SupportConfig;
        public ShareInfo ShareConfig;

        /// <summary>
        /// The order matters: defaults must be in the dictionary before any packet handler or
        /// getter runs, and Config must be loaded before the loop reads its AuthConfig.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            RegisterClientDefaults();

            Config = Resources.Load<BranoVexConfig>(BUILD_CONFIG_PATH);
            // Registers this instance with the server so its [PacketListener] method can receive
            // the settings packet.
            Server.INSTANCE.RegisterPacketListeners(this);

            // Overwrites every entry of the GameAnalytics build list with the same client version
            // string, whatever the list held before.
            for (int i = 0; i < GameAnalytics.SettingsGA.Build.Count; i++)
            {
                GameAnalytics.SettingsGA.Build[i] = Config.AuthConfig.ClientVersionStr;
            }
        }

        // Intentionally duplicated Awake in Init since they likely go into different Awake order
        public void Init()
        {
            // Running this after the settings packet resets entries such as POOR_CONNECTION_MS and
            // MIN_SCORE_TO_SHOW_BANNER to the client literals, replacing the server values.
            RegisterClientDefaults();
        }

        /// <summary>
        /// Merges the server's settings into the dictionary. Entries wrapped in GetPlayerPref keep
        /// any stored player choice, and the rest take the packet value directly. It then pushes
        /// the audio volumes and invite rewards to other services.
        /// </summary>
        [PacketListener]
        private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
        {
            // Taken straight from the packet with no PlayerPrefs lookup, so a stored
            // FIXED_JOYSTICK value is ignored here.
            config[ConfigNames.FIXED_JOYSTICK] = packet.DefaultControlsFixedJoystick;
            // GetPlayerPref returns the stored string if the key exists; otherwise it returns the
            // packet value's ToString, for example "True".
            config[ConfigNames.DEFAULT_ALWAYS_MOVE] = GetPlayerPref(ConfigNames.DEFAULT_ALWAYS_MOVE, packet.DefaultAlwaysMove);
            config[ConfigNames.DEFAULT_SHOW_BUTTONS] = GetPlayerPref(ConfigNames.DEFAULT_SHOW_BUTTONS, packet.DefaultShowButtons);

            config[ConfigNames.DEFAULT_MUSIC_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, packet.DefaultMusicVol);
            config[ConfigNames.DEFAULT_SOUND_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, packet.DefaultSoundVol);
            // The packet's bool picks the enum default. JOYSTICK is stored as the string
            // "JOYSTICK", and GetConfigEnum<MovementType> parses it back by name.
            config[ConfigNames.DEFAULT_CONTROLS] = GetPlayerPref(ConfigNames.DEFAULT_CONTROLS, packet.DefaultControlsJoystick ? MovementType.JOYSTICK : MovementType.TAP);
            config[ConfigNames.MIN_SCORE_TO_SHOW_BANNER] = packet.MinScoreToShowBanner;

            config[ConfigNames.POOR_CONNECTION_MS] = packet.PoorConnectionMs;
            config[ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS] = packet.ShowAddEventIntervalSec;
            config[ConfigNames.RESPAWN_BY_VIDEO_ADS] = packet.RespawnByVideoAds;
            config[ConfigNames.CONTINUE_USE_NO_BUTTON] = packet.ContinueUseNoButton;

            config[ConfigNames.FB_CONNECT_BONUS] = packet.FBConnectBonus;

            // The server does not supply this value; it defaults to true when no preference is
            // stored.
            config[ConfigNames.TOGGLE_PUSH_NOTIFICATION] = GetPlayerPref(ConfigNames.TOGGLE_PUSH_NOTIFICATION, true);
            config[ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST] = packet.OpenFishBowlPerMinuteCost;
            config[ConfigNames.CONTINUE_COUNTDOWN_SEC] = packet.continueCountdownSec;
            // The default is stored as the name "LEFT", so readers must use
            // GetConfigEnum<ButtonPositionType>.
            config[ConfigNames.DEFAULT_BUTTON_POSITION] = GetPlayerPref(ConfigNames.DEFAULT_BUTTON_POSITION, ButtonPositionType.LEFT);

            config[ConfigNames.DEFAULT_VIBRATION] = GetPlayerPref(ConfigNames.DEFAULT_VIBRATION, true);
            config[ConfigNames.CLAIM_FISH_PER_MINUTE_COST] = 0.25f; //SERVER is not sending this value as float, hard code value for client
            Debug.Log("=== TODO : HARD CODE CLAIM_FISH_PER_MINUTE_COST to .25f, fix it once server sending correct data.");
            
            // This must run after the volume entries are merged above, so a volume the player
            // saved overrides the server default.
            EatMe.Scripts.Util.MonoSingleton<AudioService>.Instance.SetVolumeBG(GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
            EatMe.Scripts.Util.MonoSingleton<AudioService>.Instance.SetVolumeSFX(GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));

            // Passes the invite reward amounts and limits on to the friend service instead of
            // storing them in the dictionary.
            Singleton<FriendList.FriendService>.Instance.UpdateFBInviteRewardAmmount(packet.fbFriendInviteChipReward, packet.fbFriendInvitePremiumReward, packet.referralsChipLimitReward, packet.referralsPremiumLimitReward);

            config[ConfigNames.MAX_FRIEND_INVITE_LIMIT] = packet.referralLimit;

            config[ConfigNames.WATCH_VIDEO_REWARD] = packet.shellsForWatchingVideo;

            Debug.Log("Settings : Get invite bonus ammunt from server " + packet.fbFriendInvitePremiumReward + " max invites " + packet.fbFriendsLimit + " max reward " + packet.referralsPremiumLimitReward);
            config[ConfigNames.ENABLE_POO_TUTORIAL] = packet.pooTutorialOn;

            config[ConfigNames.MAX_TICKET_COUNT] = packet.maxTournamentTickets;

            config[ConfigNames.RANDOM_INVITE_TO_EXISTING_RATE] = packet.friendsPopupChance;
            config[ConfigNames.RANDOM_INVITE_TO_FIRST_RATE] = packet.noFriendsPopupChance;

            config[ConfigNames.WATCH_VIDEO_LIMIT] = packet.watchingVideoDailyLimit;

            config[ConfigNames.FISH_TURN_ANGLE_PER] = 0.05f;

            config[ConfigNames.DEFAULT_ALWAYS_MOVE] = true;

            config[ConfigNames.CHRISTMAX_TIME_ON] = packet.christmaxTimeOn;
            Debug.Log("=== TODO HARD CODE FISH_HAT_ID to 0 if CHRISTMAX_TIME_ON is true, else -1");
            // The value is 0 when christmaxTimeOn is set, otherwise -1.
            config[ConfigNames.FISH_HAT_ID] = packet.christmaxTimeOn ? 0 : -1;

            config[ConfigNames.BOWL_FREE_UNLOCK_TIME_MINS] = packet.FreeFishBowlOpenMinutes;
            config[ConfigNames.BOWL_SPEED_UP_AMOUNT_MINS] = packet.SpeedUpFishBowlByVideoMinutes;

            config[ConfigNames.TOURNAMENT_JOIN_DISABLED_MINS] = packet.tournamentJoinDisabledMinutes;

            config[ConfigNames.GIFT_INBOX_SIZE] = packet.giftInboxSize;
        }

        /// <summary>
        /// Seeds every key the client needs before the server responds. Most values come from
        /// PlayerPrefs with a literal fallback, so counters and tooltip flags persist across
        /// sessions. Literal-only entries, such as OPEN_FISH_BOWL_PER_MINUTE_COST, are not written
        /// to PlayerPrefs and are replaced when the settings packet arrives.
        /// </summary>
        private void RegisterClientDefaults()
        {
            Debug.Log("Initialized Config Service!");
            config[ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST] = 1;
            config[ConfigNames.TOURNAMENT_COOLDOWN_COST] = 1;

            //Staging How to Play and Tutorial
            #region DEFEUALT STAGING VALUES
            config[ConfigNames.POOR_CONNECTION_MS] = 250;
            config[ConfigNames.MIN_SCORE_TO_SHOW_BANNER] = 50;
            // The fallback 1.0f becomes "1", which Single.Parse in GetConfigFloat reads back as 1.
            config[ConfigNames.DEFAULT_MUSIC_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, 1.0f);
            config[ConfigNames.DEFAULT_SOUND_VOLUME] = GetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, 1.0f);

            // The fallback true is stored as "True", which Boolean.Parse in GetConfigBool accepts.
            config[ConfigNames.FIRST_GAME] = GetPlayerPref(ConfigNames.FIRST_GAME, true);

            // These are battle-count thresholds. A value saved under the same key through
            // SetPlayerPref replaces the literal fallback, for example a stored "2" instead of 1.
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST, 1);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND, 3);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP, 5);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LEADERBOARD, 10);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK, 15);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_DAILYREWARD] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_DAILYREWARD, 4);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL, 20);
            Debug.Log("== TODO | Hard Code Unlock Tourament Requirement to 10 Battles for test only, Reset it back to 25 !!");
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT, 10);

            config[ConfigNames.DAILY_SHOP_TOOLTIP] = GetPlayerPref(ConfigNames.DAILY_SHOP_TOOLTIP, false);

            config[ConfigNames.HIDE_EVOLUTION_TOOLTIP] = GetPlayerPref(ConfigNames.HIDE_EVOLUTION_TOOLTIP, 0);

            config[ConfigNames.CLAIM_QUESTS_COUNT] = GetPlayerPref(ConfigNames.CLAIM_QUESTS_COUNT, 0);
            config[ConfigNames.MAX_FRIEND_INVITE_LIMIT] = GetPlayerPref(ConfigNames.MAX_FRIEND_INVITE_LIMIT, 15);

            config[ConfigNames.FISH_TURN_ANGLE_PER] = 0.05f;
            config[ConfigNames.EVERYPLAY_FACE_CAM_ENABLE] = GetPlayerPref(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE, false);

            config[ConfigNames.BATTLE_TOURAMENT_MODE] = GetPlayerPref(ConfigNames.BATTLE_TOURAMENT_MODE, false);
            config[ConfigNames.ATTEMPTED_LOGIN_SOCIAL] = GetPlayerPref(ConfigNames.ATTEMPTED_LOGIN_SOCIAL, false);

            // The token is read from PlayerPrefs and falls back to an empty string when none has
            // been saved.
            config[ConfigNames.SOCIAL_LOGIN_TOKEN] = GetPlayerPref(ConfigNames.SOCIAL_LOGIN_TOKEN, string.Empty);
            config[ConfigNames.SOCIAL_LOGIN_EXPIRED_DATE] = GetPlayerPref(ConfigNames.SOCIAL_LOGIN_EXPIRED_DATE, "0");
            config[ConfigNames.TAP_TO_SWITCH_FISH] = GetPlayerPref(ConfigNames.TAP_TO_SWITCH_FISH, true);

            config[ConfigNames.SETUP_PLAYER_NAME] = GetPlayerPref(ConfigNames.SETUP_PLAYER_NAME, false);

            config[ConfigNames.PLAYER_LOSE_COUNT] = GetPlayerPref(ConfigNames.PLAYER_LOSE_COUNT, 0);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_LOSE_COUNT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LOSE_COUNT, 7);
            config[ConfigNames.RANK_DEFINE_AS_LOSE] = GetPlayerPref(ConfigNames.RANK_DEFINE_AS_LOSE, 10);
            config[ConfigNames.SHOW_FUNDAMENTAL_RULES_COUNT] = GetPlayerPref(ConfigNames.SHOW_FUNDAMENTAL_RULES_COUNT, 0);

            config[ConfigNames.SHOW_SPLIT_TUTORIAL_COUNT] = GetPlayerPref(ConfigNames.SHOW_SPLIT_TUTORIAL_COUNT, 0);
            config[ConfigNames.HAVENT_SPLIT_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.HAVENT_SPLIT_IN_GAME_COUNT, 0);
            config[ConfigNames.SPLIT_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.SPLIT_IN_GAME_COUNT, 0);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_SPLIT_COUNT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SPLIT_COUNT, 7);

            config[ConfigNames.SHOW_SKILL_TUTORIAL_COUNT] = GetPlayerPref(ConfigNames.SHOW_SKILL_TUTORIAL_COUNT, 0);
            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_SKILL_COUNT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SKILL_COUNT, 7);
            config[ConfigNames.HAVENT_USE_SKILL_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.HAVENT_USE_SKILL_IN_GAME_COUNT, 0);
            config[ConfigNames.USE_SKILL_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.USE_SKILL_IN_GAME_COUNT, 0);

            config[ConfigNames.BATTLE_COUNT_TO_UNLOCK_EVO_COUNT] = GetPlayerPref(ConfigNames.BATTLE_COUNT_TO_UNLOCK_EVO_COUNT, 7);
            config[ConfigNames.HAVENT_EVO_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.HAVENT_EVO_IN_GAME_COUNT, 0);
            config[ConfigNames.SHOW_EVO_TUTORIAL_COUNT] = GetPlayerPref(ConfigNames.SHOW_EVO_TUTORIAL_COUNT, 0);
            config[ConfigNames.EVO_IN_GAME_COUNT] = GetPlayerPref(ConfigNames.EVO_IN_GAME_COUNT, 0);

            // -1 is the fallback when nothing has been saved under this key.
            config[ConfigNames.SURVIVAL_START_FRAME] = GetPlayerPref(ConfigNames.SURVIVAL_START_FRAME, -1);


            config[ConfigNames.TOURNAMENT_SELECT_FISH_TOOLTIP] = GetPlayerPref(ConfigNames.TOURNAMENT_SELECT_FISH_TOOLTIP, false);
            config[ConfigNames.TOURNAMENT_TICKET_TOOLTIP] = GetPlayerPref(ConfigNames.TOURNAMENT_TICKET_TOOLTIP, false);
            config[ConfigNames.TOURNAMENT_REGISTER_COUNT] = GetPlayerPref(ConfigNames.TOURNAMENT_REGISTER_COUNT, 0);

            config[ConfigNames.TOURNAMENT_JOIN_AGAIN_TOOLTIP] = GetPlayerPref(ConfigNames.TOURNAMENT_JOIN_AGAIN_TOOLTIP, false);

            config[ConfigNames.TOURNAMENT_EARN_START_TOOLTIP] = GetPlayerPref(ConfigNames.TOURNAMENT_EARN_START_TOOLTIP, false);

            config[ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP] = GetPlayerPref(ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP, false);
            config[ConfigNames.TUTORIAL_QUEST_SKIN_TOOLTIP] = GetPlayerPref(ConfigNames.TUTORIAL_QUEST_SKIN_TOOLTIP, false);

            config[ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP] = GetPlayerPref(ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP, false);
            config[ConfigNames.TUTORIAL_LETS_BATTLE_CALLOUT] = GetPlayerPref(ConfigNames.TUTORIAL_LETS_BATTLE_CALLOUT, false);
            config[ConfigNames.TUTORIAL_CLAIM_FISH_BOWL] = GetPlayerPref(ConfigNames.TUTORIAL_CLAIM_FISH_BOWL, false);

            config[ConfigNames.TUTORIAL_FISHSETINFO_TAP_CUSTOMIZE_CALLOUT] = GetPlayerPref(ConfigNames.TUTORIAL_FISHSETINFO_TAP_CUSTOMIZE_CALLOUT, false);
            config[ConfigNames.TUTORIAL_FISHSETINFO_INTRO_SKIN_TOOLTIP] = GetPlayerPref(ConfigNames.TUTORIAL_FISHSETINFO_INTRO_SKIN_TOOLTIP, false);

            #endregion
        }

        /// <summary>
        /// Reads the value as an int, adds one and persists it. For example, "3" in the dictionary
        /// becomes 4, which is saved as "4" in both the dictionary and PlayerPrefs. A key never
        /// assigned throws from the dictionary indexer, and a non-numeric value throws from
        /// int.Parse.
        /// </summary>
        public void AddCount(ConfigNames configName)
        {
            int count = GetConfigInt(configName);
            count += 1;
            SetPlayerPref(configName, count);
        }

        /// <summary>
        /// Persists 0 through SetPlayerPref, so both the dictionary and PlayerPrefs now hold it.
        /// </summary>
        public void ResetCount(ConfigNames configName)
        {
            SetPlayerPref(configName, 0);
        }

        /// <summary>
        /// Updates the live dictionary and the stored string together, then flushes PlayerPrefs on
        /// every call. The dictionary keeps the raw object, while PlayerPrefs keeps its ToString. A
        /// null newValue throws when ToString is called.
        /// </summary>
        public void SetPlayerPref(ConfigNames configName, object newValue)
        {
            config[configName] = newValue;
            PlayerPrefs.SetString(configName.ToString(), newValue.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Removes only the stored key. The dictionary entry keeps its current value until it is
        /// reassigned.
        /// </summary>
        public void DeletePlayerPref(ConfigNames configName)
        {
            PlayerPrefs.DeleteKey(configName.ToString());
        }

        /// <summary>
        /// The key is the enum member's name. The result is always a string, either the stored one
        /// or defaultValue.ToString().
        /// </summary>
        public string GetPlayerPref(ConfigNames configName, object defaultValue)
        {
            return PlayerPrefs.GetString(configName.ToString(), defaultValue.ToString());
        }

        /// <summary>
        /// Goes through ToString so that raw floats and strings from PlayerPrefs parse alike. A
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public float GetConfigFloat(ConfigNames configName)
        {
            return System.Single.Parse(config[configName].ToString());
        }
        
        /// <summary>
        /// Raw ints and numeric strings both parse; a float such as 0.25f formats as "0.25" and
        /// makes int.Parse throw.
        /// </summary>
        public int GetConfigInt(ConfigNames configName)
        {
            return int.Parse(config[configName].ToString());
        }

        public string GetConfigString(ConfigNames configName)
        {
            return config[configName].ToString();
        }

        /// <summary>
        /// Unlike the other getters, this one does not throw for a missing key. It returns false,
        /// and it also returns false, with a warning, when the entry is null.
        /// </summary>
        public bool GetConfigBool(ConfigNames configName)
        {
            object valueObject = null;
            if (config.TryGetValue(configName, out valueObject))
            {
                if (valueObject != null)
                {
                    return System.Boolean.Parse(valueObject.ToString());   
                }
                else
                {
                    Debug.LogWarning(string.Format("config [{0}] is not existed", configName));   
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the stored enum name, such as "JOYSTICK", into T. A missing key, or text that is
        /// not a member of T, throws.
        /// </summary>
        public T GetConfigEnum<T>(ConfigNames configName)
        {
            return (T)System.Enum.Parse(typeof(T), config[configName].ToString());
        }
        //===========================
        // private parts
        //===========================

        private readonly Dictionary<ConfigNames, object> config = new Dictionary<ConfigNames, object>();
		
		/// <summary>
		/// A serializable holder for the support email text, exposed through the SupportConfig
		/// field.
		/// </summary>
		[System.Serializable]
		public class SupportInfo
		{
			public string EmailAddress;
			public string EmailBody;
		}

        /// <summary>
        /// A serializable holder for the lobby share text, exposed through the ShareConfig field.
        /// </summary>
        [System.Serializable]
        public class ShareInfo
        {
            public string ShareFromLobbyText;
        }
    }
}
