/*
 * Drives one fish bowl slot in the UI through four states: empty, locked, opening and unlocked.
 * Each UpdateTo method stores the template and calls SetState, then SetTime, SetDirectOpenCost and
 * SetFishBowl as that state needs. SetState toggles the backgrounds, panels and placeholder, and
 * points the button's target graphic at the matching background. A bowl locked with animation is
 * flagged so that PlayFlyAnimation spawns it, waiting for the loading screen if one is up. The
 * flag is cleared when the bowl image reports that its spawn has completed.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Announcements;
using EatMe.UI.Bubble;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishBowl
{
    public class FishBowlSlotView : MonoBehaviour, IFishBowlSlotView, IGetLobbyTutorialAction
    {
        public BubbleMsgViewData BubbleDefaultData;
        public FishBowlImageView currentFishBowl;
        public Transform FishBowlLockedPosition;
        public Transform FishBowlUnlockPosition;
        public GameObject FishBowlPlaceholder;
        public Image BlueBackground;
        public Image GreenBackground;
        public AnimatedClockView clockView;

        public Button slotButton;

        protected FishBowlState state;

        public event Action OnClicked;
        public event Action OnAnimationCompleted;
        public event Action OnEnableEvent;

        /// <summary>
        /// Set by UpdateToLockedWithAnimation and cleared in OnAnimationFinished; PlayFlyAnimation
        /// does nothing while it is false.
        /// </summary>
        public bool IsPlayFlyingAnimation
        {
            get;
            private set;
        }

        // locked
        public GameObject locked;
        public TextMeshProUGUI lockedTimeText;
        public Text lockedText;

        // opening
        public GameObject opening;
        public Text openNowText;
        public TextMeshProUGUI openWithDiamondText;

        // unlocked
        public GameObject unlocked;
        public Text openText;
        public Text slotEmptyText;

        // Tutorial
        public Transform BubblePointingPosition;

        protected FishBowlTemplate fishBowlTemplate;

        protected iTween rotateTo;
        protected float tickerRotationZ;
        protected float tickerTargetRotationZ;

        /// <summary>
        /// Wires the slot button and the bowl's spawn-completed event once, when the component
        /// first wakes.
        /// </summary>
        private void Awake()
        {
            slotButton.onClick.AddListener(OnSlotClicked);
            currentFishBowl.OnSpawnCompletedEvent += OnAnimationFinished;
        }

        public void PlayFlyAnimation()
        {
            if(IsPlayFlyingAnimation)
            {
                if(Singleton<LoadingController>.Instance.isLoading)
                {
                    Debug.LogFormat("FishBowlSlot WaitForLoading");
                    // The handler removes itself when it runs, so each deferral starts the flight
                    // once.
                    Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += StartFishBowlFlyingAnimationAfterLoadingCompleted;
                }
                else
                {
                    StartFishBowlFlyingAnimation();
                }
            }
        }

        private void StartFishBowlFlyingAnimationAfterLoadingCompleted()
        {
            Debug.LogFormat("FishBowlSlot StartFishBowlFlyingAnimationAfterLoadingCompleted");
            Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= StartFishBowlFlyingAnimationAfterLoadingCompleted;
            StartFishBowlFlyingAnimation();
        }

        private void StartFishBowlFlyingAnimation()
        {
            Debug.LogFormat("FishBowlSlot StartFishBowlFlyingAnimation");
            if (currentFishBowl != null)
            {
                currentFishBowl.Spawn(false);
                MonoSingleton<BranoVex.Audio.AudioService>.Instance.PlaySound(Sound.UnlockFishBowl_1);
            }
        }

        public void UpdateToUnlocked(FishBowlTemplate template)
        {
            fishBowlTemplate = template;
            SetState(FishBowlState.UNLOCKED);
            SetFishBowl(template.rarity);
        }

        public void UpdateToEmpty()
        {
            fishBowlTemplate = null;
            SetState(FishBowlState.EMPTY);
        }

        public void UpdateToLocked(FishBowlTemplate template)
        {
            fishBowlTemplate = template;
            SetState(FishBowlState.LOCKED);
            SetTime(template.totalUnlockTimeSec);
            SetFishBowl(template.rarity);
        }

        public void UpdateToLockedWithAnimation(FishBowlTemplate template)
        {
            UpdateToLocked(template);
            IsPlayFlyingAnimation = true;
        }

        public void UpdateToUnlocking(FishBowlTemplate template, int timeLeftUntilUnlockSec, int costToForceUnlock)
        {
            fishBowlTemplate = template;
            SetState(FishBowlState.OPENING);
            SetTime(timeLeftUntilUnlockSec);
            SetDirectOpenCost(costToForceUnlock);
            SetFishBowl(template.rarity);
        }

        /// <summary>
        /// The time text is only rewritten while the slot object is active, but the clock view
        /// receives every tick.
        /// </summary>
        public void UpdateUnlockTimeLeftCounter(int timeLeftInSec)
        {
            if(this.gameObject.activeInHierarchy && this.gameObject.activeSelf)
            {
                SetTime(timeLeftInSec);
            }
            clockView.UpdateClockTimer(timeLeftInSec);
        }

        protected void SetFishBowl(FishBowlRarity rarity)
        {
            currentFishBowl.UpdateImage(rarity);
        }

        /// <summary>
        /// Blue covers the empty and locked states and green covers opening and unlocked. The bowl
        /// placeholder is hidden only when the slot is empty.
        /// </summary>
        protected void SetState(FishBowlState state)
        {
            slotEmptyText.gameObject.SetActive(state == FishBowlState.EMPTY);
            BlueBackground.gameObject.SetActive(state == FishBowlState.EMPTY || state == FishBowlState.LOCKED);
            GreenBackground.gameObject.SetActive(state == FishBowlState.OPENING || state == FishBowlState.UNLOCKED);
            locked.SetActive(state == FishBowlState.LOCKED);
            opening.SetActive(state == FishBowlState.OPENING);
            unlocked.SetActive(state == FishBowlState.UNLOCKED);
            FishBowlPlaceholder.SetActive(state != FishBowlState.EMPTY);
            // SetParent with worldPositionStays false makes the placeholder keep its local
            // placement under the new anchor, so it snaps to the locked or unlocked position.
            FishBowlPlaceholder.transform.SetParent((state == FishBowlState.LOCKED ? FishBowlLockedPosition : FishBowlUnlockPosition), false);
            switch(state)
            {
                case FishBowlState.EMPTY:
                    slotButton.targetGraphic = BlueBackground;
                    break;
                case FishBowlState.LOCKED:
                    slotButton.targetGraphic = BlueBackground;
                    break;
                case FishBowlState.OPENING:
                    slotButton.targetGraphic = GreenBackground;
                    break;
                case FishBowlState.UNLOCKED:
                    slotButton.targetGraphic = GreenBackground;
                    break;
            }
        }

        protected void SetTime(int time)
        {
            lockedTimeText.text = GetTimeString(time);
        }

        protected void SetDirectOpenCost(int cost)
        {
            // Shows the cost followed by the TextMeshPro inline sprite at index 1; for example, 25
            // becomes "25<sprite=1>".
            openWithDiamondText.text = string.Format("{0}<sprite=1>", cost);
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds and prints at most two units, dropping
        /// seconds when hours and minutes are both non-zero. For example, 3725 gives "1h 2mins",
        /// 3605 gives "1h 5s", 65 gives "1mins 5s" and 0 gives "0s".
        /// </summary>
        protected string GetTimeString(float sec)
        {
			int hours = Mathf.FloorToInt(sec / 3600); // 60 sec * 60 mins = 1 hour
            // Minutes are taken modulo 60 so that whole hours are excluded; for 3725 that is 62.08
            // % 60, floored to 2.
            int mins = Mathf.FloorToInt(sec / 60 % 60);
            int secs = Mathf.FloorToInt(sec % 60);
            if(hours > 0)
            {
                if(mins > 0)
                {
                    return string.Format("{0}h {1}mins", hours, mins);
                }
                else if(secs > 0)
                {
                    return string.Format("{0}h {1}s", hours, secs);
                }
                else
                {
                    return string.Format("{0}h", hours);
                }
            }
            else if(mins > 0)
            {
                if(secs > 0)
                {
                    return string.Format("{0}mins {1}s", mins, secs);
                }
                else
                {
                    return string.Format("{0}mins", mins);
                }
            }
            else
            {
                return string.Format("{0}s", secs);
            }
        }

        /// <summary>
        /// Raises OnClicked only if something has subscribed, so a slot with no listener ignores
        /// taps.
        /// </summary>
        protected void OnSlotClicked()
        {
            if(OnClicked != null)
            {
                OnClicked();
            }
        }

        protected void OnAnimationFinished()
        {
            IsPlayFlyingAnimation = false;
            if(OnAnimationCompleted != null)
            {
                OnAnimationCompleted();
            }
        }

        #region IGetLobbyTutorialAction

        /// <summary>
        /// Produces a forced-click tutorial step that targets this slot's button and anchors its
        /// bubble on this transform.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, BubbleDefaultData, state, slotButton, transform, null);
        }

		#endregion IGetLobbyTutorialAction
    }
}
