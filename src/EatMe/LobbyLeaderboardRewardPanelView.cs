/*
 * Shows leaderboard rewards in two parts: fixed views for ranks 1 to 3 and a GridView for the
 * remaining tiers. UpdateGrid fills each top slot from an exact single-rank tier if one exists,
 * otherwise from a covering range.
 */
using EatMe.FishCollection;
using BranoVex.Util;
using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Packets;

namespace EatMe
{
	namespace Leaderboard
	{
		public class LobbyLeaderboardRewardPanelView : GridView<LobbyLeaderboardRewardItemView, Calleza.Packets.LeaderboardRewardInfo>
		{
			public Text rewardTitleText;
			public LobbyLeaderboardRewardItemView[] top3rewardViews;
			public CanvasGroup canvasGroup;

			private const string REWARD_TITLE_LOCALIZATION_KEY_FORMAT = "RewardTitle_{0}";

			public void UpdateRewardItems(ClientLeaderboardType type, LeaderboardRewardInfo[] arr)
			{
				rewardTitleText.text = LanguageManager.Instance.GetTextValue(string.Format(REWARD_TITLE_LOCALIZATION_KEY_FORMAT, type));

				this.UpdateGrid(arr);
			}

			protected override void UpdateGrid(LeaderboardRewardInfo[] arr)
			{
				for(int i = 0; i < this.top3rewardViews.Length; ++i)
				{
					var rank = i + 1;
					var rewardInfo = arr.FirstOrDefault(info => rank == info.posStart && rank == info.posEnd);
					if(rewardInfo == null)
					{
						rewardInfo = arr.FirstOrDefault(info => rank >= info.posStart && rank <= info.posEnd);
					}
					if(rewardInfo == null)
					{
						continue;
					}

					// The copy pins both positions to the slot's rank, so slot 2 shows "2" rather
					// than "1 - 3".
					var newInfo = new LeaderboardRewardInfo()
					{
						rankingType = rewardInfo.rankingType,
						posStart = rank,
						posEnd = rank,
						reward = rewardInfo.reward,
						awards = rewardInfo.awards,
					};

					this.UpdateItem(top3rewardViews[i], newInfo);
				}

				var temppArr = arr.ToList();
				// Drops tiers lying wholly within ranks 1 to 3. A range such as 3 to 10 stays in
				// the grid even though slot 3 also shows it.
				temppArr.RemoveAll(info => info.posStart >= 1 && info.posEnd <= 3);
				base.UpdateGrid(temppArr.ToArray());
			}

			protected override void UpdateItem(LobbyLeaderboardRewardItemView item, LeaderboardRewardInfo data)
			{
				item.UpdateItem(data);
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
