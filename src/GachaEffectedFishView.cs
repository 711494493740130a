/*
 * Shows one fish whose evolution progress a gacha reward changed. UpdateEffectedFish computes the
 * previous and new item totals and draws the bar at the previous total. StartProgressBarAnimation
 * then fills the bar toward the new total frame by frame, while SkipAnimation jumps straight to
 * the end. A full bar plays a scale pop and shows the completed background and the green bar.
 * SetActive hides the view through its CanvasGroup, and TutorialState maps the previous total to a
 * lobby tutorial step.
 */
using System.Linq;
using UnityEngine;
using EatMe.UI.Bubble;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using Calleza.Enums;
using SmartLocalization;
using EatMe.FishCollection;
using UnityEngine.UI;
using TMPro;
using EatMe.Tutorial;

public class GachaEffectedFishView : MonoBehaviour, EatMe.Tutorial.IGetLobbyTutorialAction
{
    public Image RarityBG;
    public FishIcon fishIcon;
    public Image progressBarAmount;
    public TextMeshProUGUI progressBarAmountText;
    public Image greenBar;
    public Image msgBG;
    public Text msgText;
    public Image evoCompletedBG;
    public Transform ViewTransform;
    public ParticleSystem speckle;
    public BubbleMsgViewData bubbleData;

    [SerializeField]
    public CanvasGroup canvasGroup;

    /// <summary>
    /// beforeAmount and collectedAmount are the start and end of the bar animation, both counted in
    /// items out of totalAmountNeeds.
    /// </summary>
    protected float beforeAmount;
    protected float collectedAmount;
    protected float totalAmountNeeds;
    protected float progressBarFillAmount;

    /// <summary>
    /// The per-frame task running ProgressBarAnimation; it is null when no animation is running.
    /// </summary>
    protected RepeatableTask animationTask;
    protected float animationTimer;
    protected float animationTime;
    protected float animationTimeRatio;
    protected float animationValue;

    private const string PROGRESS_BAR_FORMAT = "{0:0} / {1:0}";
    private const string EVOLUTION_COMPLETE_KEY = "Evolution_Completed";

    public bool IsActive
    {
        get;
        private set;
    }

    public bool HasPopAnimation
    {
        get; private set;
    }

    public bool IsAnimationNeeded { get; private set; }

    public bool IsTutorialFish { get { return fishIcon.FishId == 0; } }

    public LobbyTutorialState TutorialState
    {
        get
        {
            // Switches on the previous total truncated to int: 0 gives FIRST_PART_FOUND, 1 gives
            // FIND_TWO_MORE_PARTS and 3 gives EVOLUTION_COMPLETED. Any other count, such as 2,
            // logs a warning and returns ERROR.
            switch ((int)beforeAmount)
            {
                case 0:
                    return LobbyTutorialState.FIRST_PART_FOUND;
                case 1:
                    return LobbyTutorialState.FIND_TWO_MORE_PARTS;
                case 3:
                    return LobbyTutorialState.EVOLUTION_COMPLETED;
                default:
                    Debug.LogWarning("== GachaEffectedFishView Getting Items 3/4, nothing tutotial, return error and do nothing  ===");
                    return LobbyTutorialState.ERROR;
            }
        }
    }

    public void UpdateEffectedFish(Calleza.Packets.SM_FISH_EVOLUTION_INFO info,int rewardCount,int itemId)
    {

        ItemRequiredStatus progress = info.ItemsRequiredStatus.FirstOrDefault(i => i.ItemId == itemId);

        this.totalAmountNeeds = (float)info.GetTotalItemsNeeded();
        this.beforeAmount = (float)info.GetPrevTotalItemsCollected();
        this.msgBG.gameObject.SetActive(this.beforeAmount == 0);
        this.evoCompletedBG.gameObject.SetActive(false);


        // An item collected before adds nothing; otherwise the reward is capped at the item's
        // required amount. For example, previous 2, reward 3 and required 1 give 3.
        this.collectedAmount = beforeAmount + Mathf.Min((progress.IsCollectedBefore ? 0 : rewardCount), progress.ItemRequiredAmount);
        IsAnimationNeeded = !progress.IsCollectedBefore;

        this.speckle.gameObject.SetActive(false);

        progress.ResetPrevItemCollectedCount();

        // The bar starts at the previous total with the icon grayed, and the scale reset clears
        // any leftover pop.
        UpdateProgressBar(beforeAmount);

        RarityBG.sprite = GetBackgroundSprite(progress.ItemRarity);
        fishIcon.SetFish(info.FishType, info.evolution, 0);
        fishIcon.SetGray(true);

        ViewTransform.localScale = Vector3.one;
        HasPopAnimation = false;
    }

    public void StartProgressBarAnimation(float time)
    {
        // Restarting cancels the old task so two animations never write to the bar at once.
        if (animationTask != null)
        {
            animationTask.Cancel();
            animationTask = null;
        }
        animationTime = time;
        animationTimer = 0.0f;
        animationTimeRatio = 0.0f;
        animationValue = beforeAmount;
        animationTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(ProgressBarAnimation, 0L);
    }

    public void SkipAnimation()
    {
        if (animationTask != null)
        {
            animationTask.Cancel();
            animationTask = null;
        }

        // Lerp with t = 1 yields exactly collectedAmount.
        animationValue = Mathf.Lerp(this.beforeAmount, this.collectedAmount, 1f);
        UpdateProgressBar(animationValue);

        // The pop plays here, when the bar animation ends or is skipped.
        if (this.progressBarFillAmount >= 1f)
        {
            HasPopAnimation = true;
            this.speckle.gameObject.SetActive(true);
            iTween.ScaleTo((this.ViewTransform).gameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.25f, "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo((this.ViewTransform).gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeInBack, "delay", 0.25f, "oncomplete", new System.Action(this.ResetPopAnimation)));
        }
    }

    protected void ResetPopAnimation()
    {
        ViewTransform.localScale = Vector3.one;
        HasPopAnimation = false;
    }

    protected bool ProgressBarAnimation()
    {
        this.animationTimer += Time.deltaTime;
        // Lerp clamps the ratio to 1. For example, with animationTime 2, after 0.5 s the ratio is
        // 0.25, so a bar going from 1 to 3 shows 1.5.
        this.animationTimeRatio = this.animationTimer / this.animationTime;
        this.animationValue = Mathf.Lerp(this.beforeAmount, this.collectedAmount, this.animationTimeRatio);

        UpdateProgressBar(animationValue);

        if (this.animationTimer >= this.animationTime)
        {
            // The field is cleared before SkipAnimation so it does not cancel the task that is
            // still running; returning false ends the repeats.
            animationTask = null;
            SkipAnimation();
            return false;
        }
        return true;
    }

    protected void UpdateProgressBar(float currentValue)
    {
        // For example, 3 of 4 gives 0.75, and values past the total clamp to a full bar.
        this.progressBarFillAmount = Mathf.Clamp01(currentValue / totalAmountNeeds);

        this.progressBarAmountText.text = string.Format(PROGRESS_BAR_FORMAT, Mathf.RoundToInt(currentValue), totalAmountNeeds);
        this.progressBarAmount.fillAmount = this.progressBarFillAmount;
        // At full, the partial bar hides and the green bar shows; msgBG also stays on when this is
        // the first part found.
        progressBarAmount.gameObject.SetActive(progressBarFillAmount < 1f);
        greenBar.gameObject.SetActive(progressBarFillAmount >= 1f);

        msgBG.gameObject.SetActive(progressBarFillAmount >= 1f || beforeAmount == 0);
        evoCompletedBG.gameObject.SetActive(progressBarFillAmount >= 1f);
        msgText.text = LanguageManager.Instance.GetTextValue(EVOLUTION_COMPLETE_KEY);
    }

    protected Sprite GetBackgroundSprite(Rarity rarity)
    {
        return BranoVex.Util.Singleton<ResourcesService>.Instance.GetItemBGSprite(rarity);
    }

    public void SetActive(bool flag)
    {

        // Hides through the CanvasGroup, so the GameObject stays active; hiding also stops the
        // speckle effect and unloads the icon.
        this.canvasGroup.alpha = flag ? 1 : 0;
        this.canvasGroup.interactable = flag;
        this.canvasGroup.blocksRaycasts = flag;
        this.IsActive = flag;

        if (!flag)
        {
            speckle.gameObject.SetActive(false);
            this.fishIcon.UnloadFishIcon();
        }
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        // Tutorial action that forces the intro bubble, anchored at ViewTransform.
        return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, bubbleData, state, null, ViewTransform, null);

    }
}
