/*
 * Plays out a list of fish bowl rewards one at a time and reports back when the sequence closes.
 * DisplayRewards starts the opening animation, which then shows the first reward. Each later
 * close-button click shows the next reward, and the click after the last one runs the closing
 * animation and raises OnRequestClose. Item rewards also animate the affected fish views in a grid
 * and may raise OnRequestLobbyTutorial. The isAnimationPlaying and isShowingReward flags, shared
 * by the coroutines and the click handler, make clicks during an animation do nothing, though taps
 * can shorten the waits inside it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using TMPro;

using SmartLocalization;

using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using BranoVex.Audio;

using EatMe.Tutorial;
using EatMe.FishBowl;
using EatMe.Scripts.Util;

namespace EatMe.Popup
{
    public class FishBowlRewardPopupView : MonoBehaviour, IFishBowlRewardPopupView
    {
        private const string START_ANIMATION_STATE_NAME = "Start";
        private const string SHOW_REWARD_STATE_NAME = "ShowReward";
        private const string CLOSE_ANIMATION_STATE_NAME = "End";
        /// <summary>
        /// Prefixes currency amounts with a plus sign, so a Count of 250 shows as +250.
        /// </summary>
        private const string CURRENCY_FORMAT = "+{0}";

        private const string GOLD_TITLE_KEY = "FishBowlReward_GoldTitle";
        private const string SHELL_TITLE_KEY = "FishBowlReward_ShellTitle";
        private const string TICKET_KEY = "Ticket";

        /// <summary>
        /// Number of effected fish views created up front in Awake. The grid grows past this when a
        /// reward affects more fish.
        /// </summary>
        private const int MAX_EFFECTED_FISH_VIEW = 3;

        /// <summary>
        /// Indexed by the integer value of FishBowlRewardType, as SetGemAndCoinIcon shows.
        /// </summary>
        [SerializeField]
        public Sprite[] GemAndCoinIcons;

        [SerializeField]
        public Animator animator;
        [SerializeField]
        public Button CloseButton;

        [SerializeField]
        public FishBowlImageView FishBowlImage;
        [SerializeField]
        public TextMeshProUGUI RemainText;

        [SerializeField]
        public GameObject GemAndCoinRewardObject;
        [SerializeField]
        public Image GemAndCoinIcon;
        [SerializeField]
        public Text GemAndCoinTitleText;
        [SerializeField]
        public TextMeshProUGUI GemAndCoinAmountText;
        [SerializeField]
        public Image TutorialFinger;
        [SerializeField]
        public Text FingerText;

        [SerializeField]
        public Image ItemRarityImage;
        [SerializeField]
        public GameObject ItemRewardObject;
        [SerializeField]
        public TextMeshProUGUI ItemAmountText;
        [SerializeField]
        public Image ItemIcon;
        [SerializeField]
        public Image ItemTicket;
        [SerializeField]
        public Text ItemNameText;
        [SerializeField]
        public Text ItemRarityText;
        [SerializeField]
        public Text ItemDesc;
        [SerializeField]
        public GridLayoutGroup ItemGrid;
        [SerializeField]
        public GachaEffectedFishView GachaEffectedFishViewPrefab;

        protected FishBowlRewardData[] rewards;
        protected FishBowlRewardData currentReward;
        /// <summary>
        /// Index of the next reward to show. ShowReward increments it only when it finishes, so
        /// while the first reward is on screen it is still 0.
        /// </summary>
        protected int currentRewardIndex;
        /// <summary>
        /// Set for the whole of each opening, reward and closing animation. While it is true,
        /// close-button clicks are ignored.
        /// </summary>
        protected bool isAnimationPlaying;
        /// <summary>
        /// Keeps only one UpdateFinger loop running. End clears it so that the loop can stop.
        /// </summary>
        protected bool isFingerUpdating;
        /// <summary>
        /// Guards NextReward so that a reward cannot start while the previous ShowReward is still
        /// running.
        /// </summary>
        protected bool isShowingReward;
        protected FishBowlRarity fishBowlRarity;
        public event Action OnRequestClose;
        public event Action<LobbyTutorialAction> OnRequestLobbyTutorial;

        protected List<GachaEffectedFishView> gachaEffectedFishList;

        public void DisplayRewards(FishBowlRewardData[] rewards, FishBowlRarity rarity)
        {
            // Moved to the end of its parent's children so it draws above its siblings.
            transform.SetAsLastSibling();
            this.rewards = rewards;
            currentRewardIndex = 0;
            isAnimationPlaying = false;
            fishBowlRarity = rarity;
            SetFishBowlRarity(rarity);
            // The opening animation ends by calling NextReward, so the first reward appears
            // without a click.
            StartCoroutine(StartAnimation());
        }

        public void ForceClosePopup()
        {
            // Stops every running coroutine of this view, including the finger loop.
            // isShowingReward is cleared so the next DisplayRewards can show rewards again.
            StopAllCoroutines();
            isShowingReward = false;
        }

        private void Awake()
        {
            CloseButton.onClick.AddListener(OnCloseClicked);
            TutorialFinger.gameObject.SetActive(false);
            FingerText.gameObject.SetActive(false);
            FingerText.text = LanguageManager.Instance.GetTextValue("Tap_To_Continue");

            // The list must exist before the loop because GetGachaEffectedFishView adds to it. On
            // an empty list each call creates a new view, which gives three hidden ones.
            gachaEffectedFishList = new List<GachaEffectedFishView>();
            for (int i = 0; i < MAX_EFFECTED_FISH_VIEW; i++)
            {
                GachaEffectedFishView gachaEffectedFish = GetGachaEffectedFishView(i);
                gachaEffectedFish.SetActive(false);
            }
        }

        private void OnCloseClicked()
        {
            // With 3 rewards, the opening shows reward 0 and the index becomes 1. Clicks at index
            // 1 and 2 show the next rewards, and the click at index 3 closes the popup.
            if (currentRewardIndex < rewards.Length)
            {
                if (!isAnimationPlaying)
                {
                    NextReward();
                }
            }
            else
            {
                End();
            }
        }

        protected void SetFishBowlRarity(FishBowlRarity rarity)
        {
            FishBowlImage.UpdateImage(rarity);
            // Hidden until StartAnimation shows and spawns it.
            FishBowlImage.gameObject.SetActive(false);
        }

        protected void NextReward()
        {
            if (!isShowingReward)
            {
                UpdateReward();
                StartCoroutine(ShowReward());
            }
        }

        protected void UpdateReward()
        {
            currentReward = rewards[currentRewardIndex];
            SetRewardType();
            // Number of rewards after this one. With 3 rewards, showing index 0 gives 2 and the
            // last reward gives 0.
            SetRemainReward(rewards.Length - currentRewardIndex - 1);
            // The description is shown only for item rewards that are not tickets.
            ItemDesc.gameObject.SetActive(currentReward.IsItem && !currentReward.IsTicket);
            if (currentReward.IsItem)
            {
                UpdateItemReward(currentReward);
            }
            else
            {
                UpdateGemAndCoinsReward(currentReward);
            }
        }

        protected void SetRewardType()
        {
            GemAndCoinRewardObject.SetActive(currentReward.IsCurrency);
            ItemRewardObject.SetActive(currentReward.IsItem);
        }

        protected void SetRemainReward(int count)
        {
             RemainText.text = count.ToString();
        }

        protected void End()
        {
            if (!isAnimationPlaying)
            {
                // Lets the tutorial finger loop exit after its current cycle, and the loop then
                // hides the finger.
                isFingerUpdating = false;
                StartCoroutine(CloseAnimation());
            }
        }

        protected void UpdateGemAndCoinsReward(FishBowlRewardData data)
        {
            SetGemAndCoinIcon(data.Type);
            SetGemAndCoinTitle(data.Type);
            SetGemAndCoinValues();
        }

        protected void SetGemAndCoinIcon(FishBowlRewardType type)
        {
            // Tournament tickets use the sprite stored at TUTORIAL_FISH_1's index, while every
            // other type uses its own enum value as the index.
            int index = type == FishBowlRewardType.TOURNAMENT_TICKET ? (int) FishBowlRewardType.TUTORIAL_FISH_1 : (int) type;
            GemAndCoinIcon.sprite = GemAndCoinIcons[index];
        }

        protected void SetGemAndCoinTitle(FishBowlRewardType type)
        {
            // Types not listed here leave the title text unchanged.
            switch(type)
            {
                case FishBowlRewardType.GOLD:
                    GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(GOLD_TITLE_KEY);
                    break;
                case FishBowlRewardType.PREMIUM_CURRENCY:
                    GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(SHELL_TITLE_KEY);
                    break;
                case FishBowlRewardType.TOURNAMENT_TICKET:
                    GemAndCoinTitleText.text = LanguageManager.Instance.GetTextValue(TICKET_KEY);
                    break;
            }
        }

        protected void SetGemAndCoinValues()
        {
            GemAndCoinAmountText.text = string.Format(CURRENCY_FORMAT, currentReward.Count);
        }

        protected void UpdateItemReward(FishBowlRewardData data)
        {
            UpdateEffectedFishGrid(data.AffectedFishEvolutions, data.Count, data.ItemId);
            UpdateItemInfo(data);
        }

        protected GachaEffectedFishView GetGachaEffectedFishView(int i)
        {
            // Returns the view already at this index, or else creates one under ItemGrid and
            // appends it. Callers must therefore ask for indexes in ascending order without gaps.
            if (i < gachaEffectedFishList.Count)
            {
                return gachaEffectedFishList[i];
            }

            var gachaEffectedFishView = GameObjectUtil.InstantiatePrefabInChildren<GachaEffectedFishView>(ItemGrid.gameObject, GachaEffectedFishViewPrefab);
            gachaEffectedFishList.Add(gachaEffectedFishView);
            return gachaEffectedFishView;
        }

        protected void UpdateItemInfo(FishBowlRewardData data)
        {
            ItemTicket.gameObject.SetActive(data.IsTicket);
            ItemIcon.gameObject.SetActive(!data.IsTicket);
            ItemIcon.sprite = GetItemIconSprite(data.ItemId);
            ItemAmountText.text = string.Format("x{0}", data.Count);
            ItemNameText.text = ItemNameHelper.ToItemNameStr(data.ItemId);
            ItemRarityText.text = data.rarity.ToString();
            ItemRarityImage.sprite = BranoVex.Util.Singleton<ResourcesService>.Instance.GetItemBGSprite(data.rarity);
        }

        protected Sprite GetItemIconSprite(int itemId)
        {
            return BranoVex.Util.Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
        }

        protected void UpdateEffectedFishGrid(SM_FISH_EVOLUTION_INFO[] evolutionInfos, int rewardCount, int itemId)
        {
            // Loops over every existing view as well as every evolution info, so views left from a
            // larger earlier reward get hidden. With 5 views and 2 infos, 2 are filled and 3 are
            // hidden; with 3 views and 5 infos, 2 views are created.
            int displayingViewSize = Mathf.Max(gachaEffectedFishList.Count, evolutionInfos.Length);

            for (int i = 0; i < displayingViewSize; i++)
            {
                bool hasEvolutionInfo = i < evolutionInfos.Length;
                GachaEffectedFishView gachaEffectedFish = GetGachaEffectedFishView(i);
                gachaEffectedFish.SetActive(hasEvolutionInfo);

                if (hasEvolutionInfo)
                {
                    gachaEffectedFish.UpdateEffectedFish(evolutionInfos[i], rewardCount, itemId);
                }
            }
        }

        protected Sound GetSoundByRarity(Rarity rarity)
        {
            switch (rarity)
            {
            case Rarity.COMMON:
                return Sound.Common;
            case Rarity.UNCOMMON:
                return Sound.Uncommon;
            case Rarity.RARE:
                return Sound.Rare;
            case Rarity.EPIC:
                return Sound.Epic;
            case Rarity.LEGENDARY:
                return Sound.Legendary;
            // EatFood doubles as the result for an unsupported rarity, and ShowReward checks for
            // it and plays no sound.
            default:
                BranoVex.Util.Debug.LogWarningFormat("== GetSoundByRarity(), unsupported rarity : {0} ==", rarity);
                return Sound.EatFood;
            }
        }

        private IEnumerator UpdateItemExp()
        {
            // Views are animated one after another. Each gets 0.25 seconds of progress bar
            // animation, which a tap can cut short, and then SkipAnimation completes it.
            foreach (GachaEffectedFishView view in gachaEffectedFishList)
            {
                if (view.IsActive && view.IsAnimationNeeded)
                {
                    view.StartProgressBarAnimation(0.25f);
                    yield return StartCoroutine(WaitForSecondsOrTap(0.25f));
                    view.SkipAnimation();
                }
            }

            // Afterwards waits frame by frame until no view still has a pop animation.
            while (gachaEffectedFishList.Any(item => { return item.HasPopAnimation; }))
            {
                yield return null;
            }
        }

        private IEnumerator StartAnimation()
        {
            MonoSingleton<AudioService>.Instance.PlaySound(Sound.UnlockFishBowl_1);
            isAnimationPlaying = true;
            FishBowlImage.gameObject.SetActive(true);
            FishBowlImage.Spawn();
            animator.Play(START_ANIMATION_STATE_NAME);
            // isAnimationPlaying stays true for this whole wait, so clicks during the opening do
            // nothing.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
            isAnimationPlaying = false;
            NextReward();
        }

        private IEnumerator WaitForSecondsOrTap(float sec)
        {
            // The first yield pushes every check to the next frame, so a press in the frame where
            // the wait starts is not counted.
            yield return null;

            float timer = 0;
            bool isMouseDown = false;

            // Ends when the time is up or on the first later frame with a new left mouse button
            // press. Time is added before each yield, so every frame counts.
            while (timer < sec && !isMouseDown)
            {
                timer += Time.deltaTime;
                yield return null;
                isMouseDown = Input.GetMouseButtonDown(0);
            }

            // One more frame passes before the caller resumes.
            yield return null;
        }

        private IEnumerator ShowReward()
        {
            // The first reward follows the opening animation, so the bowl pop and its sound play
            // only from the second reward on.
            if (currentRewardIndex > 0)
            {
                MonoSingleton<AudioService>.Instance.PlaySound(Sound.UnlockFishBowl_3);
                FishBowlImage.Pop();
            }
            isShowingReward = true;
            isAnimationPlaying = true;
            // Layer 0 and normalized time 0 restart the state even when it is already playing from
            // the previous reward.
            animator.Play(SHOW_REWARD_STATE_NAME, 0, 0);
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);

            if (currentReward.IsItem)
            {
                Sound soundType = GetSoundByRarity(currentReward.rarity);
                if (soundType != Sound.EatFood)
                {
                    MonoSingleton<AudioService>.Instance.PlaySound(soundType);
                }
            }
            
            yield return StartCoroutine(WaitForSecondsOrTap(0.25f));

            if (currentReward.IsItem)
            {
                yield return StartCoroutine(UpdateItemExp());
                yield return StartCoroutine(WaitForSecondsOrTap(0.25f));

                // Only the first effected fish view is checked for a tutorial, and only when it is
                // active and its state is not ERROR.
                if (gachaEffectedFishList.Count > 0 
                    && gachaEffectedFishList[0].IsTutorialFish 
                    && gachaEffectedFishList[0].IsActive 
                    && gachaEffectedFishList[0].TutorialState != LobbyTutorialState.ERROR
                    )
                {
                    if (null != this.OnRequestLobbyTutorial)
                        OnRequestLobbyTutorial(gachaEffectedFishList[0].GetLobbyTutorialAction(gachaEffectedFishList[0].TutorialState));
                    yield return null;
                }
            }

            // Tutorial bowls show the tap prompt finger. The flag check stops a second loop from
            // starting on later rewards.
            if (fishBowlRarity == FishBowlRarity.TUTORIAL && !isFingerUpdating)
            {
                StartCoroutine(UpdateFinger());
            }
            // The flags are cleared and the index advanced last, so clicks during any wait above
            // are ignored and the next click moves on to the following reward.
            isShowingReward = false;
            isAnimationPlaying = false;
            currentRewardIndex++;
        }

        private IEnumerator CloseAnimation()
        {
            isAnimationPlaying = true;
            FishBowlImage.Despawn();
            animator.Play(CLOSE_ANIMATION_STATE_NAME);
            // A tap can shorten the closing wait. OnRequestClose is raised after it either way,
            // and the controller turns that into Hide.
            yield return StartCoroutine(WaitForSecondsOrTap(animator.GetCurrentAnimatorStateInfo(0).length));
            isAnimationPlaying = false;
            if (null != OnRequestClose)
                OnRequestClose();
        }

        private IEnumerator UpdateFinger()
        {
            TutorialFinger.gameObject.SetActive(true);
            FingerText.gameObject.SetActive(true);
            isFingerUpdating = true;
            while (isFingerUpdating)
            {
                // Vector3.back times 25 sets the z rotation to -25 degrees for 0.25 seconds, then
                // it returns to 0 for 0.5 seconds, making a 0.75 second cycle.
                TutorialFinger.transform.localEulerAngles = Vector3.back * 25;
                yield return new WaitForSeconds(0.25f);
                TutorialFinger.transform.localEulerAngles = Vector3.zero;
                yield return new WaitForSeconds(0.5f);
            }
            TutorialFinger.gameObject.SetActive(false);
            FingerText.gameObject.SetActive(false);
        }
    }
}
