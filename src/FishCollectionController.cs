/*
 * Drives the lobby's fish collection page. It builds a fixed pool of fish set card controllers and
 * wires view, card, service and lobby events to handlers here. It also tracks the fish the player
 * picked, storing it locally until the page is hidden and then passing it to the collection
 * service. Clicks on a card or an evolution icon first center that fish in the scroll view. A
 * second click on the centered fish opens the fish set info popup or commits the selection. A
 * Piranha tutorial chain starts when the Piranha card finishes centering while its first evolution
 * is ready to hatch.
 */
using System.Linq;
using UnityEngine;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Util;
using EatMe.FishCollection;
using EatMe.UI.Lobby_2_0;
using EatMe.FishBowl;
using EatMe.Tutorial;
using EatMe.UI.Announcements;
using Debug = BranoVex.Util.Debug;

public class FishCollectionController : BranoVex.Util.SingletonController<
    FishCollectionController, IFishCollectionView>, ILobbyPageController
{
	/// <summary>
	/// Marks selectedFishId, an sbyte, as not yet chosen through this controller.
	/// </summary>
	const int HAS_NOT_BEEN_SET_BEFORE = -1;
	/// <summary>
	/// Offset for mirrored cards: a fish's data goes to the card at its id and to the card this
	/// many slots later.
	/// </summary>
	const int MAX_ITEM_SHOWING_IN_SCROLLVIEW = 7;

	FishSetController[] fishSetControllerList;
	FishSetInfoController fishSetInfoController;

	LobbyTutorialActionController tutorial;
	LobbyTutorialAction tutorialAction;

	/// <summary>
	/// Size of the card pool. With the offset of 7, FishId 3 updates cards 3 and 10, while FishId 9
	/// updates only card 9.
	/// </summary>
	static int MAX_FISH_SET_ITEM
	{
		get { return 14; }
	}

	sbyte selectedFishId = HAS_NOT_BEEN_SET_BEFORE;

	/// <summary>
	/// Evolution index 1 of the Piranha set, looked up again from the service on every read.
	/// </summary>
	SM_FISH_EVOLUTION_INFO PiranhaEvo1
	{
		get { return Singleton<FishCollectionService>.Instance.GetCollectedFish((sbyte)EatMe.Character.FishType.Piranha).GetEvolutionInfo(1); }
	}

	bool isTutorialReadyToHatch
	{
		get { return PiranhaEvo1.IsReadyToHatch; }
	}

	bool isShowingFishCollectionPage;

	public Transform ViewTransform
	{
		get { return View.ViewTransform; }
	}

	public PageType pageType { get { return PageType.FISHES; } }

	public void ShowPage(bool flag)
	{
		// Without a selected fish set in the service, all selection handling is skipped, but the
		// view is still toggled below.
		if (Singleton<FishCollectionService>.Instance.SelectedFishSet != null)
		{
			if (flag)
			{
				// Avoid switching fish panel if has no free evolution to claim
				var fishWithFreeEvolutionToClaim = Singleton<FishCollectionService>.Instance.GetAllFishSets().FirstOrDefault(f => f.IsNextEvoReadyToHatch || f.IsNextEvoReadyToCollect);
				// A fish with an evolution ready to hatch or collect is centered first. Otherwise
				// the service's fish is centered only on first show or after the page was hidden,
				// so a repeat show while visible doesn't move the scroll view.
				if (fishWithFreeEvolutionToClaim != null)
				{
					View.SetSelectedFish(fishWithFreeEvolutionToClaim.FishId);
				}
				else if (selectedFishId == HAS_NOT_BEEN_SET_BEFORE || !isShowingFishCollectionPage )
				{
					// Avoids flip smoothness from a scroll view happen
					AttemptToSetSelectedFishEvent(Singleton<FishCollectionService>.Instance.SelectedFishSet.FishId);
					// Centers whatever selectedFishId holds, because the attempt above leaves it
					// unchanged if the fish can't be selected.
					View.SetSelectedFish(selectedFishId);
				}

				foreach (var fishSetController in fishSetControllerList)
				{
					fishSetController.ShowPage();
				}
			}
			else if (selectedFishId != HAS_NOT_BEEN_SET_BEFORE)
			{
				// Force select fish to back lobby scene faster
				Singleton<FishCollectionService>.Instance.SelectFish(selectedFishId);
				View.SetGridActive(true);
			}
		}

		View.SetActive(flag);
		// Set after the checks above, so the next show can tell whether the page was already
		// visible.
		isShowingFishCollectionPage = flag;
	}

	public void SetParent(Transform parent)
	{
		View.SetParent(parent);
	}

	protected override void OnInitialized()
	{
		base.OnInitialized();

		InitializeFishSets();

		RegisterCallbacks();

		ServiceBackButton.Instance.OnAndroidBackButtonClickedEvent += OnAndroidBackClicked;

	}

	void RegisterCallbacks()
	{
		// Must be created during initialization, since OnAndroidBackClicked reads it
		// unconditionally.
		fishSetInfoController = new FishSetInfoController(View.FishSetInfoView);
		fishSetInfoController.OnRequestClose += OnRequestCloseFishSetInfoPopup;

		View.OnUpdateSelectedFishEvent += OnUpdateSelectedFish;

		View.OnRequestBuySkinEvent += OnRequestBuySkin;
		View.OnRequestEquipSkinEvent += OnRequestEquipSkin;

		View.OnCenterItemMoveTweenCompletedEvent += OnCenterItemMoveTweenCompleted;

		View.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
		View.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;
		View.OnBackClickedEvent += OnBackClicked;

		Singleton<FishCollectionService>.Instance.OnReceivedCollectableFish += RegisterNewCollectableFish;
		Singleton<FishCollectionService>.Instance.OnCollectedEvolutionCountUpdateEvent += OnCollectedEvolutionCountUpdate;

		Singleton<LobbyService>.Instance.OnShowLobbyEvent += OnShowLobby;

		View.SetGridActive(true);
	}

	void OnShowLobby(bool flag)
	{
		foreach (var fishSetController in fishSetControllerList)
		{
			fishSetController.ShowLobby(flag);
		}
	}

	void OnRequestCloseFishSetInfoPopup()
	{
		View.SetGridActive(true);

		Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.FISHES);
	}

	void RegisterNewCollectableFish(FishSet fishSet)
	{
		// Both bounds checks skip ids whose card index falls outside the 14-card pool.
		if (fishSet.FishId < fishSetControllerList.Length)
		{
			var fishSetController = fishSetControllerList[fishSet.FishId];
			fishSetController.UpdateFishCardDataController(fishSet);
		}

		if (fishSet.FishId + MAX_ITEM_SHOWING_IN_SCROLLVIEW < fishSetControllerList.Length)
		{
			var fishSetController = fishSetControllerList[fishSet.FishId + MAX_ITEM_SHOWING_IN_SCROLLVIEW];
			fishSetController.UpdateFishCardDataController(fishSet);
		}
	}

	void AttemptToSetSelectedFishEvent(int fishId)
	{
		Debug.LogWarningFormat("FishID: {0}, SelectedFishID: {1}", fishId, selectedFishId);

		// Re-picking the current fish or a fish that refuses selection does nothing. On success
		// only the card whose FishSet matches is highlighted, and cards without a set are cleared.
		if (selectedFishId != fishId && Singleton<FishCollectionService>.Instance.GetCollectedFish(fishId).CanSelectFish())
		{
			selectedFishId = (sbyte)fishId;

			foreach (var fsCtrl in fishSetControllerList)
			{
				fsCtrl.SetSelected(fsCtrl.FishSet != null && fsCtrl.FishSet.FishId == fishId);
			}
		}
	}
	void InitializeFishSets()
	{
		// Cards are initialized under View.FishSetParentTransform before the scroll view itself is
		// initialized.
		fishSetControllerList = new FishSetController[MAX_FISH_SET_ITEM];
		for (int i = 0; i < fishSetControllerList.Length; i++)
		{
			var fishSetController = new FishSetController();
			fishSetControllerList[i] = fishSetController;
			RegistereFishSetListeners(fishSetController);
			fishSetController.Initialize(View.FishSetParentTransform);
		}

		View.InitializeFishSetsScrollview();
	}

	void RegistereFishSetListeners(FishSetController fishSetController)
	{
		fishSetController.OnRequestFishSetInfoPopupEvent += OnRequestFishSetInfoPopup;
		fishSetController.OnRequestCollectFishSetEvent += OnRequestCollectFishSet;
		fishSetController.OnRequestSelectFishSetEvent += OnRequestSelectFishSet;
		// The lambda captures this card's controller, so a refresh request reloads only that card
		// and reapplies its selection highlight.
		fishSetController.OnRequestUpdateFishSetByIdEvent += delegate(int fishId) {
			fishSetController.UpdateFishCardDataController(Singleton<FishCollectionService>.Instance.GetCollectedFish(fishId));
			fishSetController.SetSelected(fishId == selectedFishId);
		};
	}

	void ShowFishSetInfo(FishSet fishSetSet, sbyte evolutionIndex)
	{
		View.SetGridActive(false);
		fishSetInfoController.Show(fishSetSet, evolutionIndex);

		// The lobby page is set to NONE while the popup is open. OnRequestCloseFishSetInfoPopup
		// restores FISHES.
		Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.NONE);
	}

	void OnCollectedEvolutionCountUpdate(int collectedEvolutions, int totalEvolutions)
	{
		View.UpdateTopBarEvolutionsCount(collectedEvolutions, totalEvolutions);
	}

	void OnRequestEquipSkin(sbyte fishId, sbyte skinId)
	{
		Singleton<FishCollectionService>.Instance.SelectSkin(fishId, skinId);
	}

	void OnRequestBuySkin(sbyte fishId, sbyte skinId)
	{
		// Buying and equipping both end in the same SelectSkin call.
		Singleton<FishCollectionService>.Instance.SelectSkin(fishId, skinId);
	}

	void OnEvloveFishIconClicked(sbyte fishId, sbyte evolution)
	{
		var fishSet = Singleton<FishCollectionService>.Instance.GetCollectedFish(fishId);
		// First click centers the fish. Once it is centered, a click opens the popup if that
		// evolution has any found parts, or shows the not-owned announcement otherwise.
		if (View.IsItemAlreadyCenter(fishId)) {
			if (fishSet.GetEvolutionInfo(evolution).HasFoundAnyParts())
			{
				ShowFishSetInfo(fishSet, evolution);
			}
			else
			{
				Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.EVOLUTION_NOT_OWNED);
			}
		} else {
			View.SetSelectedFish(fishId);
		}
	}

	void OnCollectEvloveFishClicked(sbyte fishId, sbyte evolution)
	{
		OnEvloveFishIconClicked(fishId, evolution);
	}

	void OnRequestCollectFishSet(int fishId)
	{
		// Card-level requests always use evolution index 0.
		OnCollectEvloveFishClicked((sbyte)fishId, 0);
	}
		
	void OnRequestFishSetInfoPopup(int fishId)
	{
		OnEvloveFishIconClicked((sbyte)fishId, 0);
	}

	void OnRequestSelectFishSet(int fishId)
	{
		// Selecting an already-centered card commits the pick and leaves for the battle page.
		if (View.IsItemAlreadyCenter(fishId)) {
			AttemptToSetSelectedFishEvent(fishId);

			// Exit fish preview panel if selected fish already center
			OnBackClicked();
		}
		else
		{
			View.SetSelectedFish(fishId);	
		}
	}

	void OnUpdateSelectedFish(int fishId)
	{
		View.UpdateEvolutionPanelView(Singleton<FishCollectionService>.Instance.GetCollectedFish(fishId));
	}

	void OnCenterItemMoveTweenCompleted(int fishId) {
		// Starts the tutorial only for Piranha, and only while its first evolution is ready to
		// hatch.
		if (fishId == (int)EatMe.Character.FishType.Piranha && isTutorialReadyToHatch) {
			ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_SET));
		}
	}

	void ShowLobbyTutorial(LobbyTutorialAction action)
	{
		tutorialAction = action;

		Debug.LogFormat("FishCollectionController.ShowLobbyTutorial : {0}", action.tutorialState);
		// One tutorial controller is created and reused. Later calls only swap the action it
		// shows.
		if (tutorial == null)
		{
			tutorial = new LobbyTutorialActionController(action);
			tutorial.OnActionDoneEvent += OnActionDone;
		}

		tutorial.Show(action);
	}
	void OnActionDone() {
		// Only TAP_FISH_SET advances, to TAP_START_HATCH. Any other state ends the chain.
		switch (tutorialAction.tutorialState)
		{
		case LobbyTutorialState.TAP_FISH_SET:
			{
				ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.TAP_START_HATCH));
				break;
			}
		}
	}

	void OnBackClicked()
	{
		Singleton<LobbyController>.Instance.ChangePageFromOutside(PageType.BATTLE);
	}

	void OnAndroidBackClicked()
	{
		// Back unwinds one layer at a time: the skin panel first, then the info popup, then the
		// page itself to the battle page.
		if (fishSetInfoController.IsShowing)
		{
			if (fishSetInfoController.IsShowingSkinPanel)
			{
				fishSetInfoController.IsShowingSkinPanel = false;
				View.SwitchBackToFishSetInfoView();
			}
			else
			{
				fishSetInfoController.Hide();
			}
		} else {
			OnBackClicked();
		}
	}
}
