/*
 * Presents one server offline reward at a time. Show queues the popup, builds the title and
 * message and, for trophy-leaderboard and tournament rewards, asks the leaderboard service for the
 * standings. The leaderboard reply comes back through ShowLeaderboard: either it replaces the
 * message with the player's rank or it opens the full board when the player pressed the
 * leaderboard button. Claiming hides the popup and passes the id to the reward service.
 */
using BranoVex.Util;
using EatMe.GameState;
using EatMe.Leaderboard;
using EatMe.Trophy;
using Calleza.Enums;
using Calleza.Packets;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using EatMe.Scripts.GameData;
using Debug = BranoVex.Util.Debug;

namespace EatMe.OfflineReward
{
    public class OfflineRewardPopupController : PopupViewController<OfflineRewardPopupController, IOfflineRewardPopupView>
    {
        private const string TITLE_FORMAT = "OfflineReward_{0}";
        private const string WELCOME_BONUS_FORMAT_KEY = "OfflineReward_WELCOME_BONUS";
        private const string WELCOME_BONUS_PAID_FORMAT_KEY = "OfflineReward_WELCOME_BONUS_PAID";

        private long offlineRewardId;
        private int leaderboardId;
        private int rankingId;
        private int groupId;
        private int rank;
        /// <summary>
        /// Tells ShowLeaderboard whether the pending reply came from the leaderboard button or from
        /// the background rank lookup in Show.
        /// </summary>
        private bool showingLeaderBoard;

        protected override void Awake()
        {
            base.Awake();
            // A button press requests the data with the flag set, so the reply opens the full
            // board.
            View.OnRequestLeaderboardEvent += () => GetLeaderBoardData(true);
            View.OnClaimClickedEvent += ClaimReward;
        }

        private void GetLeaderBoardData(bool showLeaderBoard)
        {
            showingLeaderBoard = showLeaderBoard;
            Singleton<LeaderboardService>.Instance.RequestLeaderboard(leaderboardId, rankingId, groupId);
        }

        private void ClaimReward(long id)
        {
            Hide();
            Singleton<OfflineRewardService>.Instance.ClaimOfflineReward(id);
        }

        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] leaderboardPlayerDatas)
        {
            if(showingLeaderBoard)
            {
                View.ShowLeaderboard(leaderboardPlayerDatas);
            }
            else
            {
                // In the background lookup, only the player's own entry is used; if the player is
                // absent the message is left unchanged.
                ITrophyLeadboardPlayerData myData = leaderboardPlayerDatas.FirstOrDefault(x => x.PlayerId == GameDataContainer.PlayerData.PlayerId);
                if (myData != null )
                {
                    View.UpdateMesaage( myData.Rank.ToString() );
                }
            }
        }

        public void Show(SM_OFFLINE_REWARD reward)
        {
            QueueShow();
            offlineRewardId = reward.id;
            bool hasLeaderboard = (reward.rewardType == OfflineRewardType.TROPHIES_LEADERBOARD) || (reward.rewardType == OfflineRewardType.TOURNAMENT);
            if (hasLeaderboard)
            {
                // Leaderboard rewards carry the ranking id in args[0] and the leaderboard id in
                // args[1]; group 0 selects trophies and 1 a tournament.
                rankingId = int.Parse(reward.args[0]);
                leaderboardId = int.Parse(reward.args[1]);
                groupId = reward.rewardType == OfflineRewardType.TROPHIES_LEADERBOARD ? 0 : 1;
                GetLeaderBoardData(false);
            }

            string welcomeBonusString = LanguageManager.Instance.GetTextValue(WELCOME_BONUS_FORMAT_KEY);
            string welcomeBonusPaidString = LanguageManager.Instance.GetTextValue(WELCOME_BONUS_PAID_FORMAT_KEY);
            // Welcome bonus uses fixed text; the paid variant formats args[0] and args[1] and
            // pluralises on args[1]; any other type shows the rank field until the leaderboard
            // reply replaces it.
            string msg = reward.rewardType == OfflineRewardType.WELCOME_BONUS ? welcomeBonusString :
                         reward.rewardType == OfflineRewardType.WELCOME_BONUS_PAID ? StringUtil.GetPluralString(string.Format(welcomeBonusPaidString, reward.args[0], reward.args[1]), int.Parse(reward.args[1])) :
                         rank.ToString();

            View.ShowReward(reward.id, GetTitleString(reward.rewardType), msg, reward.reward, hasLeaderboard);
        }

        public bool IsShowingReward(long id)
        {
            // Lets the reward service skip queuing a packet for the reward already on screen.
            return isVisible && offlineRewardId == id;
        }

        private string GetTitleString(OfflineRewardType type)
        {
            // Key is "OfflineReward_" plus the enum name; if the lookup returns null the enum name
            // itself is shown.
            string title = LanguageManager.Instance.GetTextValue(string.Format(TITLE_FORMAT, type));
            return title ?? ( type.ToString() );
        }

        private void UpdateRank(int rank)
        {
            this.rank = rank;
        }

        public override void OnAndroidBackButtonClicked()
        {
            // The back button claims the shown reward instead of just closing.
            ClaimReward(offlineRewardId);
        }
    }
}
