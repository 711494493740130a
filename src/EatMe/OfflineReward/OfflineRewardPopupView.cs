/*
 * Popup view for one offline reward: it shows title, message and reward image, shows the
 * leaderboard button only for leaderboard rewards, and raises events for claim and leaderboard
 * presses. The rank message uses a localised format loaded in Awake, so both ShowReward and
 * UpdateMesaage depend on Awake having run.
 */
using EatMe.Trophy;
using EatMe.Util;
using Calleza.Packets;
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using SmartLocalization;

namespace EatMe.OfflineReward
{
    public class OfflineRewardPopupView : MonoBehaviour, IOfflineRewardPopupView, IView
    {
        public Text titleText;
        public Text msgText;
        public RewardImageView rewardView;
        public Button leaderboardBtn;
        public Button claimBtn;
        public Text claimText;
        public Text wellDoneText;

        private string rankStringFormat;

        public event Action<long> OnClaimClickedEvent;
        public event Action OnRequestLeaderboardEvent;

        void Awake()
        {
            leaderboardBtn.onClick.AddListener(OnLeaderboardClicked);
            claimBtn.onClick.AddListener(OnClaimClicked);
            claimText.text = LanguageManager.Instance.GetTextValue("GameOver_Claim");
            wellDoneText.text = LanguageManager.Instance.GetTextValue("welldone");
            rankStringFormat = LanguageManager.Instance.GetTextValue("Offline_rankMessage");
        }
        /// <summary>
        /// Id of the displayed reward, sent back with the claim event.
        /// </summary>
        private long id;

        private void OnClaimClicked()
        {
            if (OnClaimClickedEvent != null) OnClaimClickedEvent(this.id);
        }

        private void OnLeaderboardClicked()
        {
            if (OnRequestLeaderboardEvent != null) OnRequestLeaderboardEvent();
        }

        public void ShowReward(long id, string title, string message, FishBowlTemplate reward, bool hasLeaderboard)
        {
            leaderboardBtn.gameObject.SetActive(hasLeaderboard);
            rewardView.SetRewardData(reward);
            // Leaderboard rewards wrap the message in the rank format; other rewards show it as
            // given.
            msgText.text = hasLeaderboard ? string.Format( rankStringFormat, message ) : message;
            titleText.text = title;
            this.id = id;
        }

        public void UpdateMesaage(string msg)
        {
            msgText.text = string.Format(rankStringFormat, msg);
        }
        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] rankItems)
        {
            // Delegates the full standings to the final-standing leaderboard popup.
            PopupController<EatMe.Leaderboard.LobbyLeaderboardFinalStandingPopupController>.Instance.ShowLeaderboard(rankItems);
        }
    }
}
