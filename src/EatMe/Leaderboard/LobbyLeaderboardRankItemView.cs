/*
 * Displays one row of a trophy leaderboard. UpdateItem copies the rank, trophy count, name and
 * player id from an ITrophyLeadboardPlayerData, then recolours the row and toggles the badge,
 * stars and rank-diff views. A row marked with SetDockItem shows the rank difference instead of
 * stars. Clicking the row's button raises OnRequestViewProfileEvent with the stored player id.
 * Only the local player's row gets a child "bottom" transform, so that bottomWorldPos reports the
 * row's lower edge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using EatMe.Util;
using EatMe.Tournament;
using BranoVex.Util;
using EatMe.Profile;
using EatMe.Trophy;

namespace EatMe.Leaderboard
{
	public class LobbyLeaderboardRankItemView : MonoBehaviour
	{
		public CanvasGroup canvasGroup;
		public Image background;
		public Image badgeIcon;
		public Image trophyIcon;
		public TextMeshProUGUI rankText;
		public TextMeshProUGUI trophyText;
		public Text nameText;
		public Button rankItemBtn;
		public TournamentStarsView starsView;
		public TournamentRankDiffView rankDiffView;

		public Color[] bgColors;
		public Color playerBGColor;
		public Color defaultTextColor;
		public Color playerTextColor;

		private Transform bottomTrm;
		private long playerId;
		private bool isDockItem;

		public event Action<long> OnRequestViewProfileEvent;

		public Vector3 bottomWorldPos { get { return bottomTrm != null ? bottomTrm.position : this.transform.position; } }

		protected virtual void Awake()
		{
			if(rankItemBtn != null)
			{
				rankItemBtn.onClick.AddListener(OnClicked);
			}
		}

		protected virtual void OnClicked()
		{
			if(OnRequestViewProfileEvent != null)
			{
				OnRequestViewProfileEvent(playerId);
			}
		}

		protected virtual void InitBottomTransform()
		{
			if(bottomTrm == null)
			{
				bottomTrm = new GameObject("bottom").transform;
				bottomTrm.SetParent(this.transform, false);
				// Sets the marker half the row height below the pivot, so an 80-unit row puts it
				// at local y = -40. The height is read only when the marker is first created.
				bottomTrm.transform.localPosition = Vector3.down * (this.transform as RectTransform).rect.height / 2;
			}
		}

		protected virtual void Init(bool isPlayer)
		{
			InitRankItemColors(isPlayer);
			if(isPlayer)
			{
				InitBottomTransform();
			}
		}

		protected virtual void InitRankItemColors(bool isPlayer)
		{
			// Non-player rows alternate by sibling index: indices 0, 2, 4 use bgColors[0] and 1,
			// 3, 5 use bgColors[1]. The stripe follows the index at the time of the update.
			background.color = isPlayer ? playerBGColor : bgColors[this.transform.GetSiblingIndex() % 2];
			Color color = isPlayer ? playerTextColor : defaultTextColor;
			nameText.color = trophyText.color = rankText.color = color;
		}

		protected virtual void SetBadgeIconEnable(bool isEnable)
		{
			badgeIcon.enabled = isEnable;
		}

		protected virtual void SetStarView(bool show, int star)
		{
			starsView.gameObject.SetActive(show);
			starsView.SetStars(star);
		}

		protected virtual void SetRankDiff(bool show, int rankDiff)
		{
			if(rankDiffView != null)
			{
				rankDiffView.gameObject.SetActive(show);
				rankDiffView.SetRankDiff(rankDiff);
			}
		}

		public void SetDockItem()
		{
			isDockItem = true;
		}

		public void UpdateItem(ITrophyLeadboardPlayerData itemData)
		{
			Init(itemData.IsMyPlayer);
			rankText.text = itemData.Rank.ToString();
			trophyText.text = itemData.Trophy.ToString();
			nameText.text = itemData.PlayerName;
			playerId = itemData.PlayerId;
			SetBadgeIconEnable(itemData.ShowBadge);
			// Grid rows show stars and the dock row shows the rank diff. Both are gated on the
			// same ShowStars flag.
			SetStarView(!isDockItem && itemData.ShowStars, itemData.Stars);
			SetRankDiff(isDockItem && itemData.ShowStars, itemData.RankDiff);
		}

		public void SetActive(bool flag)
		{
			// Hides the row through the CanvasGroup rather than deactivating the GameObject, so
			// its transform and bottomWorldPos stay valid while it is invisible and unclickable.
			canvasGroup.alpha = flag ? 1 : 0;
			canvasGroup.blocksRaycasts = flag;
			canvasGroup.interactable = flag;
		}
	}
}
