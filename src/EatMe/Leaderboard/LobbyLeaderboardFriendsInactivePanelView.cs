/*
 * Grid of friends who are not active on the leaderboard. UpdateFriendsItems drops ACTIVE entries
 * and hands the rest to the grid, each row's remind click is re-raised with that friend's player
 * id, and SetActive hides the panel through its CanvasGroup.
 */
using BranoVex.Network;
using BranoVex.Util;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFriendsInactivePanelView : GridView<LobbyLeaderboardInactiveFriendItemView, LobbyLeaderboardFriendsItem>
    {
        public Text lastActivityText;
        public Text nameText;
        public Text actionText;

        public CanvasGroup canvasGroup;

        public event Action<long> OnRemindClickedEvent;

        protected override void Awake()
        {
            base.Awake();

            Localization();
        }

        void Localization()
        {
            lastActivityText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("lastActivity");
            nameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Name");
            actionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("action");
        }

        public void UpdateFriendsItems(LobbyLeaderboardFriendsItem[] items)
        {
            // Only ACTIVE is filtered out, so WAITING, EXPIRE and INACTIVE friends all get rows;
            // an empty result leaves the grid with no rows.
            UpdateGrid(items.Where(item => item.state != LobbyLeaderboardFriendsState.ACTIVE).ToArray());
        }

        protected override void RegisterEvents(LobbyLeaderboardInactiveFriendItemView item)
        {
            item.OnRemindClickedEvent += OnRemindClicked;
        }

        protected override void UpdateItem(LobbyLeaderboardInactiveFriendItemView item, LobbyLeaderboardFriendsItem data)
        {
            item.UpdateItem(data);
        }

        void OnRemindClicked(long playerId)
        {
            if (OnRemindClickedEvent != null) OnRemindClickedEvent(playerId);
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }
    }

    /// <summary>
    /// Plain data for one friend row; state decides both whether the friend appears in this grid
    /// and whether the row offers a remind button.
    /// </summary>
    public class LobbyLeaderboardFriendsItem
    {
        public long playerId;
        public long lastActivityTicks;
        public string playerName;
        public LobbyLeaderboardFriendsState state;

        public string GetLastActivityTimeString()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Numeric values follow declaration order, starting with ACTIVE at 0.
    /// </summary>
    public enum LobbyLeaderboardFriendsState
    {
        ACTIVE,
        WAITING,
        EXPIRE,
        INACTIVE
    }
}
