using System;
using UnityEngine;
using Calleza.Packets;
using EatMe.Character;

namespace EatMe.Scripts.GameData
{
    /// <summary>
    /// The game's shared data: the local player (kept up to date by PlayerGameDataService), the
    /// world of the current match (set by WorldService on SM_WORLD_INFO), the client's tuning
    /// settings and the saved session values (SavedDataService).
    /// </summary>
    public static class GameDataContainer
    {
        private const string SETTINGS_DATA_PATH = "Config/SettingsData";

        /// <summary>
        /// Coins the server takes for respawning at once in a match (CM_RESUME_WITH_COINS).
        /// </summary>
        public const int ContinueCostCoin = 100;

        public static PlayerData.PlayerData PlayerData = new PlayerData.PlayerData();

        /// <summary>
        /// Null until the first SM_WORLD_INFO.
        /// </summary>
        public static WorldData WorldData;

        public static FishType SelectedFish;

        /// <summary>
        /// Switched off for good by the server (SM_HIDE_ADS, SM_PLAYER_INFO) or by the no-ads
        /// purchase.
        /// </summary>
        public static bool AdsEnabled = true;
        public static bool IsTestUser;

        public static DateTime firstLoginDate;
        public static DateTime lastLoginDate;

        private static SettingsData settingsData;

        public static SettingsData SettingsData
        {
            get
            {
                if (settingsData == null)
                {
                    settingsData = Resources.Load<SettingsData>(SETTINGS_DATA_PATH);
                }
                return settingsData;
            }
        }
    }
}
