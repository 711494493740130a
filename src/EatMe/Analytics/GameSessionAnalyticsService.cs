/*
 * Reports end-of-match analytics for the local player. When the server's SM_DEATH_MATCH_END packet
 * arrives, OnGameOverStats finds the player's row in the result array and sends a batch of
 * END_GAME_INFO events plus KD, progression and bowl-drop events through AnalyticsService. It then
 * zeroes the per-match counters. PaidRespawnCount and EvolveCount build up between matches:
 * OnEvolvedEvent adds one whenever the local player evolves, and GetTrophyPoolStr groups trophy
 * counts into text buckets.
 */
using BranoVex.Util;
using EatMe.GameState;
using Calleza.Enums;
using EatMe.Scripts.GameData;
using Calleza.Packets;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Packets;
using System;
using EatMe.Scripts.TrophyProject;
using EatMe.FishCollection;
using BranoVex.Config;
using EatMe.Scripts.Util;

namespace EatMe.Analytics
{
    public class GameSessionAnalyticsService : Singleton<GameSessionAnalyticsService>
    {
        /// <summary>
        /// Paid respawns in the current match; this class only sends it with the match-end events
        /// and resets it to zero.
        /// </summary>
        public int PaidRespawnCount;
        /// <summary>
        /// Number of times the local player evolved this match, raised by OnEvolvedEvent and
        /// cleared by ResetData.
        /// </summary>
        public int EvolveCount;


        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registering this instance lets the server dispatch packets to its [PacketListener]
            // methods, such as OnGameOverStats.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        void OnGameOverStats(SM_DEATH_MATCH_END packet)
        {
            // The player's own row is found by matching ownerId against the logged-in player id.
            // Rank is that row's zero-based index in the same array, so the order in which the
            // server sends results defines the rank.
            DeathMatchEndEntry ownerData = packet.result.Where(r => r.ownerId == GameDataContainer.PlayerData.PlayerId).FirstOrDefault();
            int rank = Array.FindIndex(packet.result, r => r.ownerId == GameDataContainer.PlayerData.PlayerId);

            // The FISH_INFO events and the progression events below are all keyed by the currently
            // selected fish set's name.
            var fishName = Singleton<FishCollectionService>.Instance.SelectedFishSet.Name;

            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "PaidRespawnCount", PaidRespawnCount);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TotalDeaths", ownerData.deaths);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TotalKills", ownerData.points);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "KillSTreak", ownerData.killStreak);
            // The fish key carries the rank as its value; for example, the third row sends 2.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "FISH_INFO:" + fishName, rank);
            // The skin id is cast to FishSkinType, so the string holds the enum member name, or
            // the plain number if no member has that value.
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.END_GAME_INFO, "FISH_INFO:" + fishName + ":SKIN_ID:" + (FishSkinType)ownerData.fishSkinId);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "FoodCount", ownerData.foodCount);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "TrophyInfo:" + GetTrophyPoolStr(ownerData.trophies), rank);
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "BotTier", packet.botTier);
            // Counts rows flagged as bots across the whole result, not just around the player.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "BotCount", packet.result.Count(r => r.isBot == true));
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "EvolveCount", EvolveCount);
            // The level is part of the key, so level 3 gives "ExpGained:Level3". The value is the
            // sum of the four experience parts, e.g. 40 + 25 + 10 + 30 = 105.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.END_GAME_INFO, "ExpGained:Level" + Singleton<FishCollectionService>.Instance.SelectedFishSet.Level, packet.evoExp + packet.foodExp + packet.killStreaksExp + packet.killsExp);
            Singleton<AnalyticsService>.Instance.StartEvent(fishName, packet.botTier.ToString(), null);
            // The score is points minus deaths, e.g. 7 points and 4 deaths send 3; it can be
            // negative.
            Singleton<AnalyticsService>.Instance.SendProgressionEventWithScore(ClientAnalyticEvent.KD_SCORE, fishName, ownerData.points - ownerData.deaths);
            // With zero deaths the ratio falls back to the raw points so nothing is divided by
            // zero; otherwise 6 points over 3 deaths sends 2.0.
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.FISH_KD_RATIO, fishName, ownerData.deaths == 0 ? (float)ownerData.points : ((float)ownerData.points / (float)ownerData.deaths));
            // The last argument is true when the player's index is 10 or lower, which covers the
            // first eleven rows.
            Singleton<AnalyticsService>.Instance.SendProgressionEvent(ClientAnalyticEvent.SUCCESSFUL_GAME, fishName, packet.botTier.ToString(), rank <= 10);
            // Packs three things into one event string: whether the bowl drop was disposable or
            // regular, the packet's pointer, and its place average.
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.END_GAME_INFO, string.Format("BowlDropInfo:{0}:POINTER_{1}_AVG_{2}", packet.disposable ? "DISPOSABLE" : "REGULAR", packet.pointer, packet.placeAvg));

            // Clearing happens only after every event has been sent, so the counts above belong to
            // the match just ended and the next match starts from zero.
            ResetData();
        }

        void OnEvolvedEvent(SM_EATER_EVOLVED evolved)
        {
            // Only evolutions of the local player count; this id comes from WorldService, not from
            // the PlayerData used in OnGameOverStats.
            if (evolved.ownerId == MonoSingleton<WorldService>.Instance.PlayerId)
            {
                EvolveCount++;
            }
        }


        private void ResetData()
        {
            EvolveCount = 0;
            PaidRespawnCount = 0;
        }

        /// <summary>
        /// Maps a trophy count to a bucket label. The upper bounds are exclusive and tested in
        /// ascending order, so the first test that passes wins: 120 gives "100-250" and 12000 gives
        /// "10000+".
        /// </summary>
        private string GetTrophyPoolStr(int trophies)
        {
            // Negative counts also land in this first bucket.
            if (trophies < 100)
            {
                return "0-99";
            }
            else if (trophies < 250)
            {
                return "100-250";
            }
            else if (trophies < 500)
            {
                return "251-500";
            }
            else if (trophies < 1000)
            {
                return "501-1000";
            }
            else if (trophies < 2000)
            {
                return "1001-2000";
            }
            else if (trophies < 5000)
            {
                return "2001-5000";
            }
            else if (trophies < 10000)
            {
                return "5001-10000";
            }
            else
            {
                return "10000+";
            }
        }
    }
}
