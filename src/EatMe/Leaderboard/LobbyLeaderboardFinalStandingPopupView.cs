/*
 * Final-standing leaderboard view. The first three entries go to dedicated top-three items and the
 * rest to a pooled grid. When the local player's row is in the data, a copy sits in a docked row
 * at the bottom, shown only while the player's real row is scrolled below it. Close clicks and
 * profile requests from any row are re-raised as this view's events for the controller.
 */
using EatMe.Trophy;
using BranoVex.Network;
using BranoVex.Util;
using EatMe.Scripts.Util;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFinalStandingPopupView : GridView<LobbyLeaderboardRankItemView, ITrophyLeadboardPlayerData>, IView
    {
        public GameObject pooledGrid;
        public ScrollRect scrollView;
        public GameObject bottomPlayerDock;
        public Text rankText;
        public Text trophyText;
        public Text nameText;
        public Text finalStandingText;
        public Button closeBtn;
        public LobbyLeaderboardRankItemTop3View[] top3RankItems;

        private LobbyLeaderboardRankItemView bottomPlayerDockRankItem;
        private LobbyLeaderboardRankItemView playerRankItemInGrid;

        public event Action OnCloseClickedEvent;

        public event Action<long> OnRequestProfilePopupEvent;

        protected override void Awake()
        {
            base.Awake();

            closeBtn.onClick.AddListener(OnCloseClicked);
            scrollView.onValueChanged.AddListener(OnScrollViewValueChanged);

            // The dock row is built from the same prefab as grid rows but is not part of the grid
            // data; it only receives the local player's data in UpdateItem.
            bottomPlayerDockRankItem = GameObjectUtil.InstantiatePrefabInChildren<LobbyLeaderboardRankItemView>(bottomPlayerDock, prefab);
            bottomPlayerDockRankItem.SetDockItem();

            Localization();

            // Top-three items are fixed scene objects rather than grid-created rows, so their
            // profile requests are wired here to the same handler.
            foreach (var item in top3RankItems)
            {
                RegisterEvents(item);
            }
        }

        void OnCloseClicked()
        {
            if (OnCloseClickedEvent != null) OnCloseClickedEvent();
        }

        void OnRequestProfilePopup(long playerId)
        {
            if (OnRequestProfilePopupEvent != null) OnRequestProfilePopupEvent(playerId);
        }

        void Localization()
        {
            nameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Name");
            rankText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Rank");
            trophyText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Trophy");
            finalStandingText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("FinalStanding");
        }

        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] items)
        {
            UpdateGrid(items);
            // The scroll argument is ignored; calling it here sets dock visibility for the new
            // data before any scrolling happens.
            OnScrollViewValueChanged(Vector2.zero);
        }

        protected override void RegisterEvents(LobbyLeaderboardRankItemView item)
        {
            item.OnRequestViewProfileEvent += OnRequestProfilePopup;
        }

        protected override void UpdateGrid(ITrophyLeadboardPlayerData[] arr)
        {
            for (var i = 0; i < top3RankItems.Length; i++)
            {
                var flag = i < arr.Length;
                top3RankItems[i].gameObject.SetActive(flag);
                if (flag)
                    UpdateItem(top3RankItems[i], arr[i]);
            }

            var listItems = arr.ToList();
            // Up to three leading entries are removed so the grid gets only the rest: 10 entries
            // give it entries 3 to 9, and 2 entries give it an empty array while the third top
            // item is hidden.
            var removeUIItemCount = Mathf.Min(3, listItems.Count);
            listItems.RemoveRange(0, removeUIItemCount);

            base.UpdateGrid(listItems.ToArray());
        }

        protected override void SetItemActive(LobbyLeaderboardRankItemView item, bool flag, int idx)
        {
            item.SetActive(flag);
            // Inactive rows are parked under pooledGrid; false keeps local layout values on
            // reparenting, and the sibling index keeps row order equal to data order.
            item.transform.SetParent(flag ? grid.transform : pooledGrid.transform, false);
            item.transform.SetSiblingIndex(idx);
        }

        protected override void UpdateItem(LobbyLeaderboardRankItemView item, ITrophyLeadboardPlayerData data)
        {
            // This also runs for top-three items, so a local player in the top three feeds the
            // dock too; the reference stays on whichever row last held the player.
            if(data.IsMyPlayer)
            {
                playerRankItemInGrid = item;
                bottomPlayerDockRankItem.UpdateItem(data);
            }

            item.UpdateItem(data);
        }

        void OnScrollViewValueChanged(Vector2 vec2)
        {
            if (playerRankItemInGrid != null)
            {
                // World y grows upward, so a player row whose bottom is lower than the dock's
                // bottom is hidden beneath it and the dock is shown; otherwise the dock hides.
                bottomPlayerDockRankItem.SetActive(playerRankItemInGrid.bottomWorldPos.y < bottomPlayerDockRankItem.bottomWorldPos.y);
            }
        }
    }
}
