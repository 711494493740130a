/*
 * Sets up one daily reward slot from a FishBowlTemplate. CHIPS shows the gold icon with an amount,
 * and PREMIUM_CURRENCY shows the shell icon with an amount. CHEST and ITEM show a fishbowl image
 * picked by the template's rarity. Any other product type hides the gold icon, the shell icon, the
 * fishbowl and the amount.
 */
using EatMe.FishBowl;
using Calleza.Enums;
using Calleza.Packets;
using System.Linq;
using TMPro;
using UnityEngine;

namespace EatMe.Util
{
    public class RewardImageView : MonoBehaviour
    {
        private const string REWARD_AMOUNT_FORMAT = "+{0}";

        public GameObject GoldReward;
        public GameObject ShellReward;
        public FishBowlImageView FishBowl;
        public TextMeshProUGUI RewardAmount;
        private ProductType rewardType;
        public void SetRewardData(FishBowlTemplate template)
        {
            rewardType = template.GetRewardImageType();
            bool displayRewardAmount = rewardType == ProductType.CHIPS || rewardType == ProductType.PREMIUM_CURRENCY;
            bool displayeRewardInFishbowl = rewardType == ProductType.CHEST || rewardType == ProductType.ITEM;
            GoldReward.SetActive(rewardType == ProductType.CHIPS);
            ShellReward.SetActive(rewardType == ProductType.PREMIUM_CURRENCY);
            FishBowl.gameObject.SetActive(displayeRewardInFishbowl);
            // RewardAmount may be left unassigned; it and SetRewardAmount both check for null
            // before using it.
            if (RewardAmount != null) RewardAmount.gameObject.SetActive(displayRewardAmount);
            if (displayRewardAmount)
            {
                // The amount comes from the first GOLD or PREMIUM_CURRENCY entry; a max of 50
                // shows "+50".
                FishBowlReward reward = template.rewards.FirstOrDefault(x => x.type == FishBowlRewardType.GOLD || x.type == FishBowlRewardType.PREMIUM_CURRENCY);
                SetRewardAmount(reward.max);
            }
            if (displayeRewardInFishbowl)
            {
                FishBowl.UpdateImage(template.rarity);
                if (rewardType == ProductType.ITEM)
                {
                    // For ITEM rewards, the type of the first reward entry is logged.
                    Debug.LogFormat("==== This is {0} of ITEM reward ====", template.rewards[0].type);
                }
            }
        }
        private void SetRewardAmount(short amt)
        {
            if (RewardAmount != null)
            {
                RewardAmount.text = string.Format(REWARD_AMOUNT_FORMAT, amt);
            }
        }
    }
}
