/*
 * Unity view for one fish bowl popup. It shows the bowl image and name, the possible rewards, the
 * unlock timer, the force-open cost and the unlock, open-now and video buttons, and turns button
 * clicks into the events the controller subscribes to. SetupView fills everything from a
 * FishBowlPopupTemplate and plays the show animations behind an input blocker; a coroutine then
 * raises OnReadyForLobbyTutorial once the content animation has run, and HidePopup stops that
 * coroutine. While a bowl unlocks, OnUpdateUnlockTimeLeftSec refreshes only the timer, the cost
 * and the video button. Texts come from LanguageManager keys, set once in Awake or on each
 * refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using TMPro;
using EatMe.Ads;
using EatMe.Config;
using EatMe.UI;
using EatMe.UI.Bubble;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Tutorial;

// ReSharper disable once CheckNamespace
namespace EatMe.FishBowl
{
	public class FishBowlPopupView : MonoBehaviour, IFishBowlPopupView, IGetLobbyTutorialAction
	{
		private const string REWARD_COUNT_FORMAT = "x{0}";
		private const string FISH_BOWL_NAME_FORMAT = "FishBowlRarity_{0}";

		private const string COST_FORMAT = "{0}<sprite=1>";

		private const string FISH_BOWL_ANIMATOR_SHOW = "show";
		private const string CONTENT_ANIMATOR_SHOW = "showcontent";
		private const string BG_ANIMATOR_SHOW = "backgoundshow";

		/// <summary>
		/// Count shown for the common reward when that reward is TUTORIAL_FISH_1, in place of the
		/// reward's max.
		/// </summary>
		private const short TUTORIAL_FISHBOWL_COMMON_COUNT= 2;

		private const string SPEEDUP_KEY = "Button_Speedup";
		private const string OPEN_NOW_KEY = "OpenNow";

		public BubbleMsgViewData BubbleDefaultData;

		public Text fishName;

		public FishBowlRewardValueView GoldView;
		public FishBowlRewardValueView ShellView;
		public FishBowlRewardValueView UncommonView;
		public FishBowlRewardValueView CommonView;
		public FishBowlRewardValueView RareView;
		public FishBowlRewardValueView EpicView;
		public FishBowlRewardValueView LegendaryView;
		public FishBowlRewardValueView TicketView;
		public FishBowlRewardValueView ExtraDrawView;
		
		public Text timeTitle;

		public AnimatedClockView clockView;
		public Text openNowText;

		public TextMeshProUGUI costText;
		public Text startUnlockText;
		
		public FishBowlImageView fishBowlImage;

		public Button OpenNowButton;
		public Button StartUnlockButton;
		public Button ClosePopup;
		public Button WatchVideoBtn;

		public Animator fishBowlAnimator;
		public Animator contentAnimator;
		public Animator bgAnimator;
		
		public Transform ButtonPlaceholder;
		public GameObject blocker;

		public GameObject timerView;

		public Text tooManyFishBowlProgesssText;
		public Text SpeedupText;
		public Text WatchVideoText;
		
		public event Action OnRequestForceOpen;
		public event Action OnRequestUnlock;
		public event Action OnRequestClose;
		public event Action OnReadyForLobbyTutorial;
		public event Action OnRequestWatchVideoEvent;

		private LobbyTutorialState currentLobbyTutorialState;
		private Coroutine coroutine;

		/// <summary>
		/// Button listeners are added once here. Each click only raises the matching event, and
		/// with no subscriber nothing happens.
		/// </summary>
		private void Awake()
		{
			Localization();
			OpenNowButton.onClick.AddListener(OnOpenNowButtonClicked);
			StartUnlockButton.onClick.AddListener(OnStartUnlockButtonClicked);
			ClosePopup.onClick.AddListener(OnRequestClosePopup);
			WatchVideoBtn.onClick.AddListener(OnRequestWatchVideo);
		}

		/// <summary>
		/// Waits as long as the content animator's current state on layer 0 lasts, then raises
		/// OnReadyForLobbyTutorial. One frame end later it clears the handle and lets input through
		/// by hiding the blocker. If HidePopup stops it first, the event is not raised and the
		/// blocker is left as it was.
		/// </summary>
		private IEnumerator WaitForShowAnimationDone()
		{
			yield return new WaitForSeconds(contentAnimator.GetCurrentAnimatorStateInfo(0).length);
			
			if(OnReadyForLobbyTutorial != null) OnReadyForLobbyTutorial();
			yield return new WaitForEndOfFrame();
			coroutine = null;
			blocker.SetActive(false);
		}
		
		private void Localization()
		{
			openNowText.text = LanguageManager.Instance.GetTextValue(OPEN_NOW_KEY);
			startUnlockText.text = LanguageManager.Instance.GetTextValue("StartUnlock");
			SpeedupText.text = LanguageManager.Instance.GetTextValue(SPEEDUP_KEY);
			WatchVideoText.text = LanguageManager.Instance.GetTextValue("Continue_WatchVideo");

			timeTitle.text = LanguageManager.Instance.GetTextValue("UnlockingTakes");
			tooManyFishBowlProgesssText.text = LanguageManager.Instance.GetTextValue("AnotherFishBowlProgressing");
			
			GoldView.SetTitle(LanguageManager.Instance.GetTextValue("Gold"));
			ShellView.SetTitle(LanguageManager.Instance.GetTextValue("Shell"));
			UncommonView.SetTitle(LanguageManager.Instance.GetTextValue("Uncommon"));
			CommonView.SetTitle(LanguageManager.Instance.GetTextValue("Common"));
			RareView.SetTitle(LanguageManager.Instance.GetTextValue("Rare"));
			EpicView.SetTitle(LanguageManager.Instance.GetTextValue("Epic"));
			TicketView.SetTitle(LanguageManager.Instance.GetTextValue("Ticket"));
			ExtraDrawView.SetTitle(LanguageManager.Instance.GetTextValue("ExtraDraw"));
		}

		private void OnRequestWatchVideo()
		{
			if (OnRequestWatchVideoEvent != null)
			{
				OnRequestWatchVideoEvent();
			}
		}
		
		private void OnRequestClosePopup()
		{
			if (OnRequestClose != null)
			{
				OnRequestClose();
			}
		}
		
		private void OnOpenNowButtonClicked()
		{
			if (OnRequestForceOpen != null)
			{
				OnRequestForceOpen();
			}
		}

		private void OnStartUnlockButtonClicked()
		{
			if (OnRequestUnlock != null)
			{
				OnRequestUnlock();
			}
		}

		/// <summary>
		/// Order matters here. SetUnlockActive runs after SetState and sets the same two buttons
		/// again, so its result decides their visibility. The timer gets the bowl's total unlock
		/// time, not the time left.
		/// </summary>
		public void SetupView(FishBowlPopupTemplate template)
		{
			blocker.SetActive(true);
			
			fishBowlAnimator.Play(FISH_BOWL_ANIMATOR_SHOW);
			contentAnimator.Play(CONTENT_ANIMATOR_SHOW);
			bgAnimator.Play(BG_ANIMATOR_SHOW);
			
			StartUnlockButton.transform.SetParent(ButtonPlaceholder);
			OpenNowButton.transform.SetParent(ButtonPlaceholder);
			
			SetBowlRarity(template.template.rarity);
			SetTime(template.template.totalUnlockTimeSec);
			SetState(template.fishBowlSlotState);
			SetUnlockActive(template.tooManyUnlocksInProgress, template.doubleUnlockActive, template.fishBowlSlotState);
			SetRewards(template.template.rewards);
			SetTicketData(template.template.TournamentTicketCount());
			SetForceOpenCost(template.costToForceOpen, template.hasEnoughToForceOpen, template.IsFreeToOpen);
			// The extra-draw row hides when there are none, but its value text is still written.
			ExtraDrawView.gameObject.SetActive(template.template.extraDraws > 0);
			ExtraDrawView.SetValue(string.Format(REWARD_COUNT_FORMAT, template.template.extraDraws));

			// Started after all fields are filled. StartCoroutine needs this GameObject active,
			// which the controller ensures by showing the popup before calling SetupView.
			coroutine = StartCoroutine(WaitForShowAnimationDone());
			
			// The video button shows only while a speed-up is possible and the bowl is not already
			// free to open.
			SetWatchVideoButtonState(template.IsWatchVideoAvailable && !template.IsFreeToOpen, template.IsAbleToForceOpenByWatchVideo);
		}

		/// <summary>
		/// Used only for an unlocking bowl. It forces the unlocking button state and refreshes
		/// cost, time left and the video button. Rewards, name, and SetUnlockActive's timer and
		/// message visibility are left untouched.
		/// </summary>
		public void OnUpdateUnlockTimeLeftSec(FishBowlPopupTemplate template)
		{
			SetState(FishBowlSlotState.UNLOCKING);
			SetForceOpenCost(template.costToForceOpen, template.hasEnoughToForceOpen, template.IsFreeToOpen);
			SetTime(template.TimeLeftUntilUnlockSec);
			SetWatchVideoButtonState(template.IsWatchVideoAvailable && !template.IsFreeToOpen, template.IsAbleToForceOpenByWatchVideo);
		}

		/// <summary>
		/// Each row shows the first reward of its kind found in the array, formatted from its max
		/// as x{max}, and rows with no match are hidden. Part and resource types share one row per
		/// rarity, and TUTORIAL_FISH_1 counts as common. The array must not be null, since
		/// FirstOrDefault throws on null.
		/// </summary>
		protected void SetRewards(FishBowlReward[] rewards)
		{
			FishBowlReward goldReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.GOLD);
			GoldView.SetActive(goldReward != null);
			if (goldReward != null)
			{
				GoldView.SetValue(string.Format(REWARD_COUNT_FORMAT, goldReward.max));
			}

			FishBowlReward premiumCurrencyReward = rewards.FirstOrDefault(reward => reward.type == FishBowlRewardType.PREMIUM_CURRENCY);
			ShellView.SetActive(premiumCurrencyReward != null);
			if (premiumCurrencyReward != null)
			{
				ShellView.SetValue(string.Format(REWARD_COUNT_FORMAT, premiumCurrencyReward.max));
			}

			FishBowlReward uncommonRewardReward = rewards.FirstOrDefault(
				reward => (reward.type == FishBowlRewardType.UNCOMMON_FISH_PART ||
				           reward.type == FishBowlRewardType.UNCOMMON_FISH_RESOURCE));
			UncommonView.SetActive(uncommonRewardReward != null);
			if (uncommonRewardReward != null)
			{
				UncommonView.SetValue(string.Format(REWARD_COUNT_FORMAT, uncommonRewardReward.max));
			}

			FishBowlReward commonReward = rewards.FirstOrDefault(
                reward => (reward.type == FishBowlRewardType.COMMON_FISH_PART || 
				           reward.type == FishBowlRewardType.COMMON_FISH_RESOURCE || 
				           reward.type == FishBowlRewardType.TUTORIAL_FISH_1));
			CommonView.SetActive(commonReward != null);
			if (commonReward != null)
			{
				CommonView.SetValue(string.Format(REWARD_COUNT_FORMAT, 
					(commonReward.type == FishBowlRewardType.TUTORIAL_FISH_1) ? TUTORIAL_FISHBOWL_COMMON_COUNT : commonReward.max));
			}

			FishBowlReward rareReward = rewards.FirstOrDefault(
				reward => reward.type == FishBowlRewardType.RARE_FISH_PART || 
				          reward.type == FishBowlRewardType.RARE_FISH_RESOURCE);
			RareView.SetActive(rareReward != null);
			if (rareReward != null)
			{
				RareView.SetValue(string.Format(REWARD_COUNT_FORMAT, rareReward.max));
			}

			FishBowlReward epicReward = rewards.FirstOrDefault(
				reward => ( reward.type == FishBowlRewardType.EPIC_FISH_RESOURCE ||
				           reward.type == FishBowlRewardType.EPIC_FISH_PART));
			EpicView.SetActive(epicReward != null);
			if (epicReward != null)
			{
				EpicView.SetValue(string.Format(REWARD_COUNT_FORMAT, epicReward.max));
			}

			FishBowlReward legendaryReward = rewards.FirstOrDefault(
				r => (r.type == FishBowlRewardType.LEGENDARY_FISH_RESOURCE || r.type == FishBowlRewardType.LEGENDARY_FISH_PART));
			LegendaryView.SetActive(legendaryReward != null);
			if (legendaryReward != null)
			{
				LegendaryView.SetValue(string.Format(REWARD_COUNT_FORMAT, legendaryReward.max));
			}
		}

		/// <summary>
		/// Hidden when the count is 0 or less, though the text is still written.
		/// </summary>
		protected void SetTicketData(int count)
		{
			TicketView.SetActive(count > 0);
			TicketView.SetValue(string.Format(REWARD_COUNT_FORMAT, count));
		}
		
		/// <summary>
		/// A cost of 12 reads 12&lt;sprite=1&gt;, the TextMeshPro tag that draws sprite 1 after the
		/// number, and it turns red when the player lacks premium currency. When the bowl is free
		/// to open, the cost is hidden and the Open Now text shows instead.
		/// </summary>
		protected void SetForceOpenCost(int cost, bool hasEnoughToForceOpen, bool isFreeToOpen)
		{
			costText.text = string.Format(COST_FORMAT, cost);
			costText.color = hasEnoughToForceOpen ? Color.white : Color.red;
			costText.enabled = !isFreeToOpen;
			openNowText.enabled = isFreeToOpen;
		}
		
		protected void SetFishBowlName(FishBowlRarity rarity)
		{
			// The localization key is FishBowlRarity_ followed by the rarity, which string.Format
			// writes by its enum member name.
			fishName.text = LanguageManager.Instance.GetTextValue(string.Format(FISH_BOWL_NAME_FORMAT, rarity));
		}

		protected void SetBowlRarity(FishBowlRarity rarity)
		{
			fishBowlImage.UpdateImage(rarity);
			SetFishBowlName(rarity);
		}

		/// <summary>
		/// Locked shows only Start Unlock, unlocking shows only Open Now, and any other state hides
		/// both.
		/// </summary>
		protected void SetState(FishBowlSlotState state)
		{
			StartUnlockButton.gameObject.SetActive(state == FishBowlSlotState.LOCKED);
			OpenNowButton.gameObject.SetActive(state == FishBowlSlotState.UNLOCKING);
		}

		/// <summary>
		/// With too many unlocks in progress and no double unlock, Start Unlock gives way to Open
		/// Now. The timer then hides unless this bowl is itself unlocking, and a locked bowl shows
		/// the another-bowl-in-progress message. Otherwise Start Unlock and the timer show and Open
		/// Now is hidden, whatever the slot state.
		/// </summary>
		protected void SetUnlockActive(bool tooManyUnlocksInProgress, bool doubleUnlockActive, FishBowlSlotState slotState)
		{
			StartUnlockButton.gameObject.SetActive(!tooManyUnlocksInProgress || doubleUnlockActive);
			OpenNowButton.gameObject.SetActive(tooManyUnlocksInProgress && !doubleUnlockActive);
			timerView.gameObject.SetActive(!tooManyUnlocksInProgress || doubleUnlockActive || slotState == FishBowlSlotState.UNLOCKING);
			tooManyFishBowlProgesssText.gameObject.SetActive(tooManyUnlocksInProgress && !doubleUnlockActive && slotState == FishBowlSlotState.LOCKED);
		}

		protected void SetTime(int time)
		{
			clockView.UpdateClockTimer(time);
		}

		/// <summary>
		/// The button can be visible yet not clickable when no rewarded ad is ready. Its label
		/// reads Open Now when one video would finish the unlock, and Speedup otherwise.
		/// </summary>
		protected void SetWatchVideoButtonState(bool flag, bool forceOpenAvailable)
		{
			WatchVideoBtn.gameObject.SetActive(flag);
			WatchVideoBtn.interactable = EatMe.Scripts.Util.MonoSingleton<AdsService>.Instance.RewardableVideoAdReady;
			SpeedupText.text = LanguageManager.Instance.GetTextValue(forceOpenAvailable ? OPEN_NOW_KEY : SPEEDUP_KEY);
		}
		
		/// <summary>
		/// The tutorial forces a click on Start Unlock for TAP_START_UNLOCK and on Open Now for
		/// every other state.
		/// </summary>
		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			return new LobbyTutorialAction(
				LobbyTutorialActionType.FORCE_CLICK,
				BubbleDefaultData,
				state,
				(state == LobbyTutorialState.TAP_START_UNLOCK) ? StartUnlockButton : OpenNowButton);
		}

		/// <summary>
		/// Stops a show coroutine that is still waiting, so a closed popup does not raise
		/// OnReadyForLobbyTutorial later.
		/// </summary>
		public void HidePopup()
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}
	}
}
