/*
 * Lists leaderboard rows in a pooled GridView and keeps a docked copy of the local player's row at
 * the bottom of the panel. Awake spawns the dock row from the grid's prefab and marks it as a dock
 * item. Whenever a grid row receives data with IsMyPlayer set, UpdateItem remembers that row and
 * feeds the same data to the dock. Each scroll change compares the two rows' bottom edges to
 * decide whether the dock is visible. Profile clicks from grid rows are re-raised through
 * OnRequestProfilePopupEvent.
 */
using System;
using BranoVex.Util;
using EatMe.Scripts.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Trophy;

namespace EatMe
{
	namespace  Leaderboard
	{
		public class LobbyLeaderboardRankPanelView : GridView<LobbyLeaderboardRankItemView, ITrophyLeadboardPlayerData>
		{
			public GameObject pooledGrid;
			public ScrollRect scrollView;
			public GameObject bottomPlayerDock;
			public Text rankText;
			public Text trophyText;
			public Text nameText;
			public Image tournamentTrophyIcon;
			public Image globalTrophyIcon;
			public CanvasGroup canvasGroup;

			private LobbyLeaderboardRankItemView bottomPlayerDockRankItem;
			private LobbyLeaderboardRankItemView playerRankItemInGrid;

			public event Action<long> OnRequestProfilePopupEvent;

			protected override void Awake()
			{
				base.Awake();

				scrollView.onValueChanged.AddListener(OnScrollViewValueChanged);
				bottomPlayerDockRankItem = GameObjectUtil.InstantiatePrefabInChildren<LobbyLeaderboardRankItemView>(bottomPlayerDock, prefab);
				bottomPlayerDockRankItem.SetDockItem();
				Localization();
			}

			private void Start()
			{
				OnScrollViewValueChanged(Vector2.one);
            }

			private void Localization()
			{
				nameText.text = LanguageManager.Instance.GetTextValue("Name");
				rankText.text = LanguageManager.Instance.GetTextValue("Rank");
				trophyText.text = LanguageManager.Instance.GetTextValue("Trophy");
			}

			public void SetRankItems(ITrophyLeadboardPlayerData[] arr)
			{
				UpdateGrid(arr);
			}

			public void SetTrophyIcon(ClientLeaderboardType type)
			{
				tournamentTrophyIcon.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT);
				globalTrophyIcon.gameObject.SetActive(type != ClientLeaderboardType.TOURAMENT);
			}

			protected override void RegisterEvents(LobbyLeaderboardRankItemView item)
			{
				item.OnRequestViewProfileEvent += OnRequestProfilePopup;
			}

			protected override void SetItemActive(LobbyLeaderboardRankItemView item, bool flag, int idx)
			{
				item.SetActive(flag);
				// Hidden rows are parked under pooledGrid, and visible rows go back under grid at
				// index idx. That index also picks the row's stripe colour.
				item.transform.SetParent(flag ? grid.transform : pooledGrid.transform, false);
				item.transform.SetSiblingIndex(idx);
			}

			protected override void UpdateItem(LobbyLeaderboardRankItemView item, ITrophyLeadboardPlayerData data)
			{
				if(data.IsMyPlayer)
				{
					// Only ever assigned here and never reset to null, so this keeps the last grid
					// row that held the local player.
					playerRankItemInGrid = item;
					bottomPlayerDockRankItem.UpdateItem(data);
				}
				item.UpdateItem(data);
			}

			private void OnRequestProfilePopup(long playerId)
			{
				if(OnRequestProfilePopupEvent != null)
				{
					OnRequestProfilePopupEvent(playerId);
				}
			}

			private void OnScrollViewValueChanged(Vector2 vec2)
			{
				// World y grows upward. A player row bottom at y = -300 against a dock bottom at y
				// = -250 shows the dock; once the row scrolls above the dock, the dock hides. With
				// no player row recorded, the dock stays hidden.
				bottomPlayerDockRankItem.SetActive(playerRankItemInGrid != null && playerRankItemInGrid.bottomWorldPos.y < bottomPlayerDockRankItem.bottomWorldPos.y);
			}

			public void SetActive(bool flag)
			{
				canvasGroup.alpha = flag ? 1 : 0;
				canvasGroup.interactable = flag;
				canvasGroup.blocksRaycasts = flag;
			}
		}
	}
}
