/*
 * Fills the daily reward popup. It shows the date range, one reward slot per day, highlight and
 * check marks for days already returned, the current day's reward breakdown and a tick animation.
 * The Claim button forwards to OnClickedClaim. Both button labels are read from SmartLocalization
 * once, in Awake, so they reflect the language active at that moment.
 */
using Calleza.Packets;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.Util;
using System;
using SmartLocalization;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;

public class DailyRewardView : MonoBehaviour, EatMe.DailyReward.IDailyRewardPopupView, IView
{
    private const int maxDayToClaim = 5;
    public Text Duration;
    public Text ButtonText;
    public Text RewardText;
    public Text ClaimText;
    public Button ClaimButton;
    public List<RewardImageView> RewardImageList = new List<RewardImageView>();
    public List<Image> HighlightDayImageList = new List<Image>();
    public List<Image> CheckImageList = new List<Image>();
    public FishBowlRewardValueView GoldView;
    public FishBowlRewardValueView ShellView;
    public FishBowlRewardValueView CommonView;
    public FishBowlRewardValueView RareView;
    public FishBowlRewardValueView EpicView;
    private ProductType rewardType;
    public event Action OnClickedClaim;

    private Animator TickAnimator;
    private string claimString;
    private string okString;
    public Transform AnimatedTick;
    private void Awake()
    {
        TickAnimator = gameObject.GetComponent<Animator>();
        ClaimButton.onClick.AddListener(ClaimReward);

        claimString = SmartLocalization.LanguageManager.Instance.GetTextValue("Claim_Now");
        okString = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Ok");
    }

    public void SetDailyRewardData(int dayToClaim, sbyte totalDaysComeBack, FishBowlTemplate[] rewards, string startDate, string endDate)
    {
        // dayToClaim is capped at maxDayToClaim and only chooses the label: above 0 shows the
        // claim text, 0 or less shows OK.
        dayToClaim = Math.Min(dayToClaim, maxDayToClaim);
        // totalDaysComeBack is a 1-based count, so 3 days gives currentDayIndex 2.
        int currentDayIndex = totalDaysComeBack - 1;
        bool isValidRewards = rewards != null && rewards.Length > 0;

        Debug.Log("View :: SetDailyRewardData==== dayToClaim : " + dayToClaim + "  totalDaysComeBack  " + totalDaysComeBack + " Date " + startDate + " - " + endDate);
        Duration.text = string.Format("{0} - {1}", startDate, endDate);

        HighlightDayImageList.ForEach(img => img.gameObject.SetActive(false));
        CheckImageList.ForEach(img => img.gameObject.SetActive(false));
        ClaimText.text = dayToClaim > 0 ? claimString : okString;
        for (int index = 0; index < HighlightDayImageList.Count; index++)
        {
            // Only days strictly before the current one are highlighted; with 3 days, slots 0 and
            // 1 are highlighted.
            HighlightDayImageList[index].gameObject.SetActive(index < currentDayIndex);
            if (isValidRewards)
            {
                // Each slot is paired with rewards[index] by position, so one template is read for
                // every highlight slot. rewardType ends up holding the last slot's type.
                RewardImageList[index].SetRewardData(rewards[index]);
                rewardType = rewards[index].GetRewardImageType();
            }
            else
            {
                Debug.LogWarning("=== Given rewards in null ===");
            }
        }

        for (int index = 0; index < CheckImageList.Count; index++)
        {
            // Checks cover the current day too; with 3 days, slots 0, 1 and 2 are checked.
            CheckImageList[index].gameObject.SetActive(index < totalDaysComeBack);
        }
        if (totalDaysComeBack > 0 && isValidRewards)
        {
            // The breakdown panel shows the current day's rewards, e.g. rewards[2] when 3 days
            // have been returned.
            SetRewardvalue(rewards[currentDayIndex].rewards);
        }
        // With totalDaysComeBack of 0 the index becomes -1, so the tick is only placed and played
        // when the index falls within the check slots.
        if (currentDayIndex >= 0 && currentDayIndex < CheckImageList.Count)
        {
            AnimatedTick.transform.position = CheckImageList[currentDayIndex].transform.position;
            TickAnimator.SetTrigger("Tick");
        }
    }

    /// <summary>
    /// Handles each of five reward types the same way: the first entry of that type shows its view
    /// with the entry's max, and a missing type hides the view. Gold and shells show a bare number,
    /// while fish counts get an x prefix, e.g. max 3 shows "x3".
    /// </summary>
    protected void SetRewardvalue(FishBowlReward[] rewards)
    {
        FishBowlReward goldReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.GOLD);
        GoldView.SetActive(goldReward != null);
        if (goldReward != null)
        {
            GoldView.SetValue(goldReward.max.ToString());
        }

        FishBowlReward shellReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.PREMIUM_CURRENCY);
        ShellView.SetActive(shellReward != null);
        if (shellReward != null)
        {
            ShellView.SetValue(shellReward.max.ToString());
        }
        FishBowlReward commonReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.NORMAL_FISH);
        CommonView.SetActive(commonReward != null);
        if (commonReward != null)
        {
            CommonView.SetValue(string.Format("x{0}",commonReward.max));
        }
        FishBowlReward rareReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.RARE_FISH);
        RareView.SetActive(rareReward != null);
        if (rareReward != null)
        {
            RareView.SetValue(string.Format("x{0}",rareReward.max));
        }
        FishBowlReward epicReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.EPIC_FISH);
        EpicView.SetActive(epicReward != null);
        if (epicReward != null)
        {
            EpicView.SetValue(string.Format("x{0}",epicReward.max));
        }
    }
    public void ClaimReward()
    {
        // Raises the claim event for whatever listener the popup's owner attached.
        OnClickedClaim();
    }
}
