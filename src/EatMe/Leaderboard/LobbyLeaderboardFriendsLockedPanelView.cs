/*
 * Shown while the friends leaderboard is locked: a grid of reward images plus text giving how many
 * friends are needed and how many the player has. UpdateLockedView fills all three from its
 * arguments, and the add-friend button click is re-raised as OnAddFriendClickedEvent.
 */
using EatMe.Util;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFriendsLockedPanelView : GridView<RewardImageView, FishBowlTemplate>
    {
        /// <summary>
        /// Count line; for example, 2 friends of 5 needed gives "2 / 5".
        /// </summary>
        const string FRIEND_COUNT_FORMAT = "{0} / {1}";

        public Text titleText;
        public Text unlockMsgText;
        public Text youHaveText;
        public TextMeshProUGUI friendCountText;
        public Text addFriendText;

        public Button addFriendBtn;

        public CanvasGroup canvasGroup;

        /// <summary>
        /// Kept as a format string rather than shown directly, because the needed count is filled
        /// in on each update; Localization in Awake must run before UpdateUnlockMsg.
        /// </summary>
        private string unlockMsgFormat;

        public event Action OnAddFriendClickedEvent;

        protected override void Awake()
        {
            base.Awake();

            addFriendBtn.onClick.AddListener(OnAddFriendClicked);
            Localization();
        }

        void Localization()
        {
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_Title");
            youHaveText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_YouHave");
            addFriendText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_AddMoreFriend");
            unlockMsgFormat = SmartLocalization.LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_UnlockMsg");
        }

        protected void OnAddFriendClicked()
        {
            if (OnAddFriendClickedEvent != null) OnAddFriendClickedEvent();
        }

        public void UpdateLockedView(int currFriendCount, int totalFriendNeeds, FishBowlTemplate[] rewards)
        {
            // Each reward template becomes one RewardImageView through UpdateItem.
            UpdateGrid(rewards);
            UpdateUnlockMsg(totalFriendNeeds);
            UpdateFriendCountText(currFriendCount, totalFriendNeeds);
        }

        protected override void UpdateItem(RewardImageView item, FishBowlTemplate data) 
        {
            item.SetRewardData(data);
        }

        protected void UpdateUnlockMsg(int totalFriendNeeds)
        {
            // The needed count is the only format argument, so it fills placeholder {0} of the
            // localized message.
            unlockMsgText.text = string.Format(unlockMsgFormat, totalFriendNeeds);
        }

        protected void UpdateFriendCountText(int currFriendCount, int totalFriendNeeds)
        {
            friendCountText.text = string.Format(FRIEND_COUNT_FORMAT, currFriendCount, totalFriendNeeds);
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }
    }
}
