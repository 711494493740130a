// Part of the stand-in for the game's servers: the client's analytics (events with a value,
// campaign attribution, the player portrait), accepted and counted per account; nothing is answered.
using System.Collections.Generic;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        private readonly Dictionary<long, Dictionary<string, int>> analytics = new Dictionary<long, Dictionary<string, int>>();

        /// <summary>How many analytics packets of this kind (an AnalyticEvent's name, CM_CLIENT_CAMPAIGN_INFO or CM_QUETTRA_PORTRAIT) the account sent.</summary>
        public int AnalyticsCount(long accountId, string kind)
        {
            lock (Sync)
            {
                Dictionary<string, int> counts;
                int count;
                return analytics.TryGetValue(accountId, out counts) && counts.TryGetValue(kind, out count) ? count : 0;
            }
        }

        private void CountAnalytics(Connection connection, string kind)
        {
            Dictionary<string, int> counts;
            if (!analytics.TryGetValue(connection.Account.Id, out counts))
            {
                analytics[connection.Account.Id] = counts = new Dictionary<string, int>();
            }
            int count;
            counts.TryGetValue(kind, out count);
            counts[kind] = count + 1;
        }

        [PacketHandler]
        private void OnClientEventWithValue(Connection connection, CM_CLIENT_EVENT_WITH_VALUE packet)
        {
            Log.Info(connection + ": event " + packet.type + " = " + packet.value);
            CountAnalytics(connection, packet.type.ToString());
        }

        [PacketHandler]
        private void OnClientCampaignInfo(Connection connection, CM_CLIENT_CAMPAIGN_INFO packet)
        {
            CountAnalytics(connection, "CM_CLIENT_CAMPAIGN_INFO");
        }

        [PacketHandler]
        private void OnQuettraPortrait(Connection connection, CM_QUETTRA_PORTRAIT packet)
        {
            CountAnalytics(connection, "CM_QUETTRA_PORTRAIT");
        }
    }
}
