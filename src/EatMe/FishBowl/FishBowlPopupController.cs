/*
 * Drives the fish bowl details popup. ShowFishBowlPopup subscribes to a bowl's timer and update
 * events, wraps the bowl in a FishBowlPopupTemplate and hands that to the view, and Hide removes
 * those subscriptions. The view's button events come back through handlers wired in Awake, which
 * turn them into FishBowlService requests, a rewarded ad, or a tutorial step. While a bowl is
 * shown, each timer tick, and each update while the bowl is unlocking, pushes fresh values into
 * the view, because the template reads the bowl and the services anew on every access.
 */
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using EatMe.Ads;
using EatMe.Config;
using EatMe.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;

namespace EatMe.FishBowl
{
	public class FishBowlPopupController : PopupViewController<FishBowlPopupController, IFishBowlPopupView>
	{
		private FishBowl fishBowl;
		private FishBowlPopupTemplate template;
		private bool showingLobbyTutorialPopup;

		private LobbyTutorialActionController tutorialAction;

		public FishBowlPopupController()
		{

		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// Wired once per controller. Each button press in the view ends in one of these
			// handlers, and the close button goes straight to Hide.
			View.OnRequestForceOpen += OnRequestForceOpenFishBowl;
			View.OnRequestUnlock += OnRequestStartUnlockingFishBowl;
			View.OnRequestClose += Hide;
			View.OnReadyForLobbyTutorial += LobbyTutorial;
			View.OnRequestWatchVideoEvent += OnRequestWatchVideoSpeedup;
		}

		public void ShowFishBowlPopup(FishBowl fishBowl)
		{
			// When the popup is already open, as on a re-show from OnFishBowlUpdated, the existing
			// subscriptions and template are kept so handlers are not added twice. The view is
			// still set up again.
			if (!isPopupShown)
			{
				this.fishBowl = fishBowl;
				this.fishBowl.OnTimeLeftSecUpdate += OnFishBowlTimeLeftSecUpdate;
				this.fishBowl.OnUpdated += OnFishBowlUpdated;

				template = new FishBowlPopupTemplate(fishBowl);
			}

			// Shown first: SetupView starts the view's coroutine, which needs the view active.
			Show();

			View.SetupView(template);

			// SetupView shows the bowl's total unlock time, so for a bowl already unlocking this
			// call replaces it with the time left right away instead of waiting for the next tick.
			if (fishBowl.State == FishBowlSlotState.UNLOCKING)
			{
				OnFishBowlTimeLeftSecUpdate(fishBowl.TimeLeftUntilUnlockInSec);
			}
		}

		private void OnFishBowlTimeLeftSecUpdate(int timeLeftToUnlockSec)
		{
			View.OnUpdateUnlockTimeLeftSec(template);
		}

		private void OnRequestForceOpenFishBowl()
		{
			int cost = Singleton<FishBowlService>.Instance.GetCostToForceOpen(fishBowl);
			if (Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost))
			{
				if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
				{
					MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_CLAIM_FISH_BOWL, true);
				}
				Singleton<FishBowlService>.Instance.RequestForceOpenFishBowl(fishBowl.SlotId, false, false);
			}
			else
			{
				PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(
					CurrencyType.DIAMOND, AcquireItemSource.NOT_ENOUGH_FISHBOWL_OPEN_NOW);
			}
			// Hide runs in both branches, so the popup closes whether or not the request was sent.
			Hide();
		}

		private void OnRequestWatchVideoSpeedup()
		{
			// The bowl is kept here, as the callback can run after the popup has been hidden and
			// fishBowl cleared.
			FishBowl bowl = fishBowl;
			MonoSingleton<AdsService>.Instance.ShowRewardableVideoAd(() =>
			{
				Debug.LogWarning(bowl);
				Debug.LogWarning(bowl.SlotId);
				Singleton<FishBowlService>.Instance.RequestSpeedUpUnlockFishBowl(bowl.SlotId);
			});
		}

		private void OnRequestStartUnlockingFishBowl()
		{
			Singleton<FishBowlService>.Instance.OnRequestUnlock(fishBowl.SlotId);
		}

		private void OnFishBowlUpdated()
		{
			if (fishBowl != null && fishBowl.State == FishBowlSlotState.UNLOCKING)
			{
				ShowFishBowlPopup(fishBowl);
			}
		}

		/// <summary>
		/// Stops the view's show coroutine before the base hide, then drops both bowl subscriptions
		/// and clears fishBowl. OnFishBowlUpdated and LobbyTutorial treat a null fishBowl as no
		/// bowl shown.
		/// </summary>
		public override void Hide()
		{
			View.HidePopup();
			
			base.Hide();
			
			if (fishBowl != null)
			{
				fishBowl.OnTimeLeftSecUpdate -= OnFishBowlTimeLeftSecUpdate;
				fishBowl.OnUpdated -= OnFishBowlUpdated;
				fishBowl = null;
			}
		}

		/// <summary>
		/// Runs when the view's show animation ends, and only tutorial-rarity bowls get a step. A
		/// locked bowl points at Start Unlock, or at Open Now when FishBowlService reports too many
		/// unlocks in progress. An unlocking bowl points at Open Now, and any other state shows
		/// nothing.
		/// </summary>
		protected void LobbyTutorial()
		{
			if(fishBowl != null)
			{
				LobbyTutorialAction action = null;
				if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
				{
					if (fishBowl.State == FishBowlSlotState.LOCKED)
					{
						if (!Singleton<FishBowlService>.Instance.TooManyUnlocksInProgress())
						{
							action = View.GetLobbyTutorialAction(LobbyTutorialState.TAP_START_UNLOCK);
							Debug.Log("==== !!! LobbyTutorial ShowMaskPopup : LobbyTutorialState.TAP_START_UNLOCK");
						}
						else
						{
							action = View.GetLobbyTutorialAction(LobbyTutorialState.TAP_FORCE_OPEN);
							Debug.Log("==== !!! LobbyTutorial ShowMaskPopup in TooManyUnlocksInProgress : LobbyTutorialState.TAP_FORCE_OPEN");
						}
					}
					else if (fishBowl.State == FishBowlSlotState.UNLOCKING)
					{
						action = View.GetLobbyTutorialAction(LobbyTutorialState.TAP_FORCE_OPEN);
						Debug.Log("==== !!! LobbyTutorial ShowMaskPopup in TooManyUnlocksInProgress : LobbyTutorialState.TAP_FORCE_OPEN");
					}

					if (action != null)
					{
						// The tutorial controller is made once, from the first action, and later
						// shows reuse it with the new action.
						if (tutorialAction == null)
						{
							tutorialAction = new LobbyTutorialActionController(action);
						}
						tutorialAction.Show(action, null);
					}
				}


			}
		}

	}
}
