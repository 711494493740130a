// Stand-in for the GameAnalytics SDK's GameAnalytics (headless stand-in): records the events and
// dimensions the game reports (the record is kept in memory and written to the log) and sends
// nothing anywhere. Enum parameters take System.Enum because the SDK's enums live in the game's
// own GameAnalyticsSDK/EnumTypes.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using GameAnalyticsSDK.Setup;
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Every New and Set method formats its arguments into one line and passes it to Record. Record
    /// stamps the line with the first build in SettingsGA (empty if there is none), the current
    /// custom id and both custom dimensions. It then appends the line to Recorded under a lock and
    /// logs it. The setters store their value before recording, so their own entry already shows
    /// it.
    /// </summary>
    public class GameAnalytics : MonoBehaviour
    {
        private static Settings settings;
        private static readonly List<string> recorded = new List<string>();
        private static string customDimension01;
        private static string customDimension02;
        private static string customId;

        public static Settings SettingsGA
        {
            get
            {
                if (settings == null)
                    settings = Resources.Load<Settings>("GameAnalytics/Settings") ?? ScriptableObject.CreateInstance<Settings>();
                return settings;
            }
        }

        /// <summary>The events recorded so far, oldest first.</summary>
        internal static List<string> Recorded { get { return recorded; } }

        public static void NewDesignEvent(string eventName)
        {
            Record("design", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Record("design", eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("resource", flowType + ":" + currency + ":" + itemType + ":" + itemId + " amount " + amount.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("business", itemType + ":" + itemId + " " + amount + " " + currency + " cart " + cartType + (string.IsNullOrEmpty(receipt) ? "" : " with receipt"));
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("progression", progressionStatus + ":" + Join(progression01, progression02, progression03));
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02, int score)
        {
            Record("progression", progressionStatus + ":" + Join(progression01, progression02, null) + " score " + score);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            customDimension01 = customDimension;
            Record("dimension01", customDimension);
        }

        public static void SetCustomDimension02(string customDimension)
        {
            customDimension02 = customDimension;
            Record("dimension02", customDimension);
        }

        public static void SetCustomId(string id)
        {
            customId = id;
            Record("custom id", id);
        }

        private static string Join(string a, string b, string c)
        {
            var s = a ?? "";
            if (!string.IsNullOrEmpty(b))
                s += ":" + b;
            if (!string.IsNullOrEmpty(b) && !string.IsNullOrEmpty(c))
                s += ":" + c;
            return s;
        }

        private static void Record(string kind, string what)
        {
            var build = SettingsGA.Build.Count > 0 ? SettingsGA.Build[0] : "";
            var entry = kind + " " + what + " (build " + build + ", user " + (customId ?? "") + ", dimensions " + (customDimension01 ?? "") + "/" + (customDimension02 ?? "") + ")";
            lock (recorded)
                recorded.Add(entry);
            Debug.Log("[GameAnalytics stand-in] " + entry);
        }
    }
}
