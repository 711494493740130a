/*
 * Wraps GameAnalytics calls so game code can report currency flows, design events, progression and
 * purchases using enum names or plain strings. Coin and shell amounts go out as resource events
 * whose item type is fixed to DEFAULT and whose item id is built by FormatItemId from the source
 * and the optional item. Two calls also talk to the Server singleton: SendEvent with a value sends
 * a packet as well as a design event, and campaign attribution goes only to the server. Purchases
 * are reported only outside test users and debug builds.
 */
using System;
using EatMe.Scripts.GameData;
using GameAnalyticsSDK;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;

namespace EatMe.Analytics
{
    using BranoVex.Network;
    using BranoVex.Util;

    public class AnalyticsService : Singleton<AnalyticsService>
    {
        private const string DEFAULT_ITEM_ID = "DEFAULT";
        private const string COINS_RESOURCE = "Coins";
        private const string SHELLS_RESOURCE = "Shells";

        public void LogDecreaseShells(long amount, string source, string itemId)
        {
            // Unlike the other three resource loggers, itemId has no default here, so callers must
            // always pass one.
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, SHELLS_RESOURCE, amount, DEFAULT_ITEM_ID,
                FormatItemId(source, itemId));
        }

        public void LogIncreaseShells(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, SHELLS_RESOURCE, amount, DEFAULT_ITEM_ID, FormatItemId(source, itemId));
        }

        public void LogDecreaseCoins(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, COINS_RESOURCE, amount, DEFAULT_ITEM_ID,
                FormatItemId(source, itemId));
        }

        public void LogIncreaseCoins(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, COINS_RESOURCE, amount, DEFAULT_ITEM_ID,
                FormatItemId(source, itemId));
        }

        private static string FormatItemId(string source, string itemId)
        {
            // Only the default id is dropped: source Shop with DEFAULT gives Shop, while source
            // Shop with Sword gives Shop-Sword.
            return itemId == DEFAULT_ITEM_ID ? source : source + "-" + itemId;
        }

        public void SendEvent(AnalyticEvent type)
        {
            GameAnalytics.NewDesignEvent(type.ToString());
        }

        public void SendClientAnalyticEvent(ClientAnalyticEvent type)
        {
            GameAnalytics.NewDesignEvent(type.ToString());
        }

        public void SendClientAnalyticEvent(ClientAnalyticEvent type, object value)
        {
            // The value's string form is appended after a colon as the next part of the design
            // event id: type X with value 5 yields X:5.
            GameAnalytics.NewDesignEvent(type + ":" + value);
        }

        public void SendClientEventWithFloatValue(ClientAnalyticEvent type, object subValue, float value)
        {
            // The sub value extends the event id after a colon, and the float is sent as the
            // event's numeric value.
            GameAnalytics.NewDesignEvent(type + ":" + subValue, value);
        }

        public void SendClientEventWithFloatValue(ClientAnalyticEvent type, float value)
        {
            GameAnalytics.NewDesignEvent(type.ToString(), value);
        }

        public void SendEvent(AnalyticEvent type, object value)
        {
            // Null becomes an empty string so the ToString call below does not throw; the design
            // event id then ends in a bare colon.
            if (value == null)
            {
                value = string.Empty;
            }

            // The same type and value go to the game server as a packet before the GameAnalytics
            // design event is sent.
            Server.INSTANCE.SendPacket(new CM_CLIENT_EVENT_WITH_VALUE {type = type, value = value.ToString()});
            GameAnalytics.NewDesignEvent(type + ":" + value);
        }

        public void SendPurchaseEvent(int amount, string itemId, string location, string receipt = "",
            string signature = "")
        {
            // Test users and debug builds are skipped entirely; otherwise the currency is always
            // USD and the item type always DEFAULT.
            if (!GameDataContainer.IsTestUser && !UnityEngine.Debug.isDebugBuild)
            {
                Debug.Log("Sending successful analytic event for item id: " + itemId + " referral : " + location);
                GameAnalytics.NewBusinessEventGooglePlay("USD", amount, DEFAULT_ITEM_ID, itemId, location, receipt,
                    signature);
            }
        }

        private static void LogGameAnalyticsEvent(AnalyticEvent type, object value)
        {
            long amount;
            if (Int64.TryParse(value.ToString(), out amount))
            {
            }
        }

        public void SendAttributionDetails(string network, string campaign, string adgroup, string creative)
        {
            // Attribution goes only to the game server; nothing is sent to GameAnalytics.
            Server.INSTANCE.SendPacket(new CM_CLIENT_CAMPAIGN_INFO() {network=network, campaign=campaign, adgroup=adgroup, creative = creative});
        }

        public void UpdateDimension01(string value)
        {
            GameAnalytics.SetCustomDimension01(value);
        }

        public void UpdateDimension02(string value)
        {
            GameAnalytics.SetCustomDimension02(value);
        }

        public void SendProgressionEventWithScore(ClientAnalyticEvent name, string subProgressionName, int score)
        {
            // Always reported as Complete, with the score attached to the progression.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, name.ToString(), subProgressionName, score);
        }

        /**
         * Starts a progression event
         */

        public void StartEvent(string subProgressionName, string subProgressionName2, string subProgressionName3 = null)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, subProgressionName, subProgressionName2,
                subProgressionName3);
        }

        public void SendProgressionEvent(ClientAnalyticEvent name, string subProgressionName, string subProgressionName2
            , bool success)
        {
            // success picks Complete or Fail; the enum name fills the first progression part,
            // where StartEvent takes that part as a plain string.
            GameAnalytics.NewProgressionEvent(success ? GAProgressionStatus.Complete : GAProgressionStatus.Fail,
                name.ToString(), subProgressionName, subProgressionName2);
        }
    }
}
