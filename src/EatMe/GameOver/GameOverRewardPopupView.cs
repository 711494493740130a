/*
 * Shows a match's reward and turns its buttons into requests for the owner: claim, unlock now with
 * diamonds or by video, or discard. Localization caches the texts that SetButtons later places, so
 * it must run first. SetButtons picks the visible buttons from the lock state. The video button
 * becomes pressable only when SetButtons allows video and SetVideoButton reports one available,
 * whichever is called last. Clicks are only forwarded through the events; the view changes no
 * reward itself.
 */
using System;
using Calleza.Enums;
using EatMe.FishBowl;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
    /// <summary>
    /// The reward of a match: a fish bowl, coins, or both. A bowl that has no free slot is locked:
    /// it can be opened now with diamonds or, when allowed, by watching a video, or be discarded;
    /// any other reward is claimed.
    /// </summary>
    public class GameOverRewardPopupView : MonoBehaviour
    {
        /// <summary>
        /// Diamond button text: the label, a space, then the cost.
        /// </summary>
        private const string UNLOCK_NOW_FORMAT = "{0} {1}";
        /// <summary>
        /// Video button text: the label with the number of ads left in brackets.
        /// </summary>
        private const string WATCH_VIDEO_FORMAT = "{0} ({1})";

        public CanvasGroup canvasGroup;
        public Text titleText;
        public FishBowlImageView fishBowlImage;
        public GameObject coinReward;
        public Text coinsText;
        public Button claimButton;
        public Text claimText;
        public Button unlockNowButton;
        public Text unlockNowText;
        public Button videoButton;
        public Text videoText;
        public Button discardButton;
        public Text discardText;

        public event Action OnRequestCliamEvent;
        /// <summary>
        /// True when the player chose diamonds; false when a video may open the bowl.
        /// </summary>
        public event Action<bool> OnRequestUnlockNowEvent;
        public event Action OnRequestDiscardEvent;

        private string rewardString;
        private string slotsFullString;
        private string swapString;
        private string claimString;
        private string unlockNowString;
        private string watchVideoString;
        private string discardString;

        /// <summary>
        /// Both flags must be true for the video button to be pressable; each is set by a different
        /// method.
        /// </summary>
        private bool canUnlockByVideo;
        private bool isVideoAvailable;

        private void Awake()
        {
            claimButton.onClick.AddListener(OnClaimClicked);
            // Both buttons share one handler; the flag tells the listener whether diamonds were
            // chosen.
            unlockNowButton.onClick.AddListener(() => OnUnlockNowClicked(true));
            videoButton.onClick.AddListener(() => OnUnlockNowClicked(false));
            discardButton.onClick.AddListener(OnDiscardClicked);
        }

        /// <summary>
        /// SetButtons reads the title and button strings cached here, so this has to run before it.
        /// </summary>
        public void Localization()
        {
            rewardString = LanguageManager.Instance.GetTextValue("GameOver_Reward");
            slotsFullString = LanguageManager.Instance.GetTextValue("GameOver_SlotsFull");
            swapString = LanguageManager.Instance.GetTextValue("GameOver_SwapFishBowl");
            claimString = LanguageManager.Instance.GetTextValue("Button_Claim");
            unlockNowString = LanguageManager.Instance.GetTextValue("Button_UnlockNow");
            watchVideoString = LanguageManager.Instance.GetTextValue("Button_WatchVideo");
            discardString = LanguageManager.Instance.GetTextValue("Button_Discard");

            claimText.text = claimString;
            discardText.text = discardString;
        }

        /// <summary>
        /// Hides by making the group transparent and ignoring input; the GameObject itself stays
        /// active.
        /// </summary>
        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }

        /// <summary>
        /// A locked bowl offers diamonds (ammountToOpen of them), a video while noOfAds remain,
        /// and discarding; a bowl that can be swapped says so in the title.
        /// </summary>
        public void SetButtons(bool hasReward, bool isLocked, bool canUnlockByVideo, int ammountToOpen, bool swapAllowed, int noOfAds)
        {
            // Zero ads left turns video off even where it is allowed; for example, true with
            // noOfAds 0 hides the video button.
            this.canUnlockByVideo = canUnlockByVideo && noOfAds > 0;

            // Unlocked shows the reward title. Locked shows the swap title if swapping is allowed,
            // otherwise the slots-full title.
            titleText.text = !isLocked ? rewardString : (swapAllowed ? swapString : slotsFullString);

            // Claim appears only for an unlocked reward; a locked bowl shows the unlock, video and
            // discard buttons instead.
            claimButton.gameObject.SetActive(hasReward && !isLocked);
            unlockNowButton.gameObject.SetActive(isLocked);
            // Both texts are set even when their buttons are hidden.
            unlockNowText.text = string.Format(UNLOCK_NOW_FORMAT, unlockNowString, ammountToOpen);
            videoButton.gameObject.SetActive(isLocked && this.canUnlockByVideo);
            videoText.text = string.Format(WATCH_VIDEO_FORMAT, watchVideoString, noOfAds);
            discardButton.gameObject.SetActive(isLocked);

            // Reapplies interactability with the new video permission and the last reported
            // availability.
            UpdateVideoButton();
        }

        public void SetVideoButton(bool available)
        {
            isVideoAvailable = available;
            UpdateVideoButton();
        }

        public void SetRewardImage(FishBowlRarity? rarity, short coins)
        {
            // A null rarity means the reward has no bowl, so its image is hidden.
            fishBowlImage.gameObject.SetActive(rarity != null);
            if (rarity != null)
            {
                fishBowlImage.UpdateImage(rarity.Value);
            }

            // With zero coins the coin reward is hidden, though its text is still set.
            coinReward.SetActive(coins > 0);
            coinsText.text = coins.ToString();
        }

        private void UpdateVideoButton()
        {
            videoButton.interactable = canUnlockByVideo && isVideoAvailable;
        }

        private void OnClaimClicked()
        {
            if (OnRequestCliamEvent != null)
            {
                OnRequestCliamEvent();
            }
        }

        private void OnUnlockNowClicked(bool forceCurrency)
        {
            if (OnRequestUnlockNowEvent != null)
            {
                OnRequestUnlockNowEvent(forceCurrency);
            }
        }

        private void OnDiscardClicked()
        {
            if (OnRequestDiscardEvent != null)
            {
                OnRequestDiscardEvent();
            }
        }
    }
}
