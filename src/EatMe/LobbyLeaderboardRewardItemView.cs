/*
 * Shows one reward tier of a leaderboard: the reward image, the rank or rank range, up to
 * Stars.Length stars, and tooltip text built during UpdateItem. Clicking the item passes that text
 * to TooltipService. The tooltip uses one localized format when the tier awards stars and another
 * when it does not. Both formats are filled with ordinal ranks, an amount and a reward name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.UI.Bubble;
using EatMe.Tutorial;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;
using SmartLocalization;
using System.Linq;

namespace EatMe
{
	using Util;

	namespace Leaderboard
	{
		public class LobbyLeaderboardRewardItemView : MonoBehaviour
		{
			const string RANK_FORMAT = "{0} - {1}";

			public RewardImageView rewardView;
			public TextMeshProUGUI rankText;
			public StarView[] Stars;

			private Button buttonBg;
			public BubbleMsgViewData bubbleViewData;

			private string[] OrdinalArray = new string[] { "st", "nd", "rd", "th" };

			private LeaderboardRewardInfo rewardInfo;
			private string rankString;
			private string bubbleText;
			private string bubbleRankString = string.Empty;
			private int starCount;

			private string bubbleTop3Format;
			private string bubbleOtherFormat;

			private ProductType rewardType { get { return rewardInfo.reward.GetRewardImageType(); } }
			private FishBowlRarity rarity { get { return rewardInfo.reward.rarity; } }

			private void Awake()
			{
				buttonBg = GetComponent<Button>();
				buttonBg.onClick.AddListener(OnClick);

				bubbleTop3Format = LanguageManager.Instance.GetTextValue("TournamentReward_BubbleTop3");
				bubbleOtherFormat = LanguageManager.Instance.GetTextValue("TournamentReward_BubbleOther");
			}

			public void UpdateItem(LeaderboardRewardInfo item)
			{
				rewardInfo = item;
				rewardView.SetRewardData(item.reward);

				// A single position shows "5" with bubble rank "5th". A range from 4 to 10 shows
				// "4 - 10" and "4th - 10th".
				if(item.posStart == item.posEnd)
				{
					rankString = item.posStart.ToString();

					bubbleRankString = this.GetOrdinalStringFor(item.posStart);
				}
				else
				{
					rankString = string.Format(RANK_FORMAT, item.posStart, item.posEnd);

					bubbleRankString = string.Format(RANK_FORMAT, GetOrdinalStringFor(item.posStart), GetOrdinalStringFor(item.posEnd));
				}

				rankText.text = rankString;

				Debug.Log("Star Count: " + item.awards);
				starCount = item.awards;
				for(int i=0; i< Stars.Length; ++i)
				{
					StarView s = Stars[i];
					if(i < item.awards)
					{
						s.gameObject.SetActive(true);
						s.EnableStar(true);
					}
					else
					{
						s.gameObject.SetActive(false);
					}
				}

				this.UpdateRewardText();
			}

			private void UpdateRewardText()
			{
				// Chips and premium currency show their amount. Any other reward counts as one
				// item named by its rarity.
				var isGold = rewardType == ProductType.CHIPS || rewardType == ProductType.PREMIUM_CURRENCY;

				int amount = 0;
				string name;
				if(isGold)
				{
					// Uses the max value of the first GOLD or PREMIUM_CURRENCY entry as the shown
					// amount.
					var gold = rewardInfo.reward.rewards.FirstOrDefault(x => x.type == FishBowlRewardType.GOLD || x.type == FishBowlRewardType.PREMIUM_CURRENCY);
					amount = gold.max;

					name = rewardType == ProductType.CHIPS ? LanguageManager.Instance.GetTextValue("FishBowlReward_GoldTitle") : LanguageManager.Instance.GetTextValue("FishBowlReward_ShellTitle");
				}
				else
				{
					amount = 1;
					name = LanguageManager.Instance.GetTextValue("FishBowlRarity_" + rewardInfo.reward.rarity);
				}

				if(this.starCount > 0)
				{
					// The starred format takes rank, star count, amount and name as {0} to {3}.
					// The formatted text is then passed to GetPluralString together with the star
					// count.
					this.bubbleText = StringUtil.GetPluralString(string.Format(this.bubbleTop3Format, this.bubbleRankString, this.starCount, amount, name), this.starCount);
				}
				else
				{
					this.bubbleText = string.Format(this.bubbleOtherFormat, this.bubbleRankString, amount, name);
				}
			}

			private void OnClick()
			{
				var tipData = new LobbyTutorialAction(this.bubbleViewData, this.bubbleText);

				Singleton<TooltipService>.Instance.ShowTooltip(tipData);
			}

			/// <summary>
			/// Worked examples: 1st, 2nd, 3rd, 10th, 11th, 13th, 21st, 23rd, 101st, 111th. For 11,
			/// left is 1 but lastTwo is 11, which fails both range tests.
			/// </summary>
			private string GetOrdinalStringFor(int no)
			{
				int left = no % 10;
				int lastTwo = no % 100;

				if(left != 0 && left <= 3 && (lastTwo <= 3 || lastTwo > 20))
				{
					return string.Format("{0}{1}", no, OrdinalArray[left - 1]);
				}
				else
				{
					return string.Format("{0}{1}", no, OrdinalArray[OrdinalArray.Length - 1]);
				}
			}
		}
	}
}
