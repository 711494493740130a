/*
 * Drives the lobby's battle page: it wires the view's buttons to services, keeps the quest,
 * Facebook and fish-evolution indicators current, and runs the lobby tutorial. A coroutine started
 * in Awake polls about once per frame. Once the page and lobby are showing, no popup is open, and
 * quest, fish collection and fish bowl data have all arrived, it picks one tutorial action by
 * priority. That action is shown as a tooltip or through one of two reusable action controllers,
 * and it blocks further picks until its done callback clears it a frame later. While the page is
 * open, a repeating task refreshes the evolution notice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using EatMe.UI;
using SmartLocalization;
using Calleza.Enums;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Packets;
using EatMe.FriendList;
using EatMe.Mission;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.Shell;
using BranoVex.Auth;
using EatMe.GameData;
using EatMe.GameState;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.DailyReward;
using EatMe.Tutorial;
using EatMe.Tapjoy;
using EatMe.Shop;
using EatMe.Popup;
using EatMe.UI.Lobby_2_0;
using EatMe.FishBowl;
using BranoVex.Util.TaskManager;
using EatMe.FishCollection;
using EatMe.GameOver;

public class LobbyStartPlayPageController : LobbyPage, ILobbyPageController {

	#region ILobbyPageController implementation
	public event Action OnPlayButtonClickedEvent;
	#endregion

	public event Action OnFishButtonClickedEvent;
    
	#region ILobbyPageController implementation

	public Transform ViewTransform {
		get {
			return transform;
		}
	}

	public PageType pageType {
		get {
			return PageType.BATTLE;
		}
	}

	#endregion

	protected LobbyStartPlayPageView view;

    protected LobbyTutorialActionController frontActions;
    protected LobbyTutorialActionController calloutAction;
    protected LobbyTutorialAction tutorialAction;
    
    /// <summary>
    /// Set by ShowPage; it is one of the conditions the tutorial polling checks.
    /// </summary>
    protected bool IsPageShowing;

    protected bool IsQuestInited;
	protected bool IsFishCollectionInited;

    protected FishSet selectedFishSet;

    /// <summary>
    /// The three readiness parts arrive separately: IsQuestInited from the first quest-state
    /// update, IsFishCollectionInited from the first upgradable-fish update, and the fish bowl flag
    /// from FishBowlService.
    /// </summary>
    protected bool IsReadyForLobbyTutorial
    {
        get
        {
            return IsQuestInited && IsFishCollectionInited && Singleton<FishBowlService>.Instance.IsAllFishBowlSlotsInited;
        }
    }

	protected override void Awake () {
		base.Awake ();

		view = GetComponent<LobbyStartPlayPageView>();
        
		view.OnPlayButtonClickedEvent += OnPlayButtonClicked;
		view.OnClickedConnectToFb += LoginService.Instance.ConnectToFacebook;
		view.OnFishButtonClickedEvent += OnFishButtonClicked;
		view.OnQuestClickedEvent += OnQuestButtonClicked;
        view.OnSaleClickedEvent += OnSaleButtonClicked;
        view.OnDailyRewardClickedEvent += OnDailyRewardClicked;
        view.OnGetFreeShellEvent += OnGetFreeShellsClicked;

        // The tap-to-switch hint starts from a persisted pref that OnFishButtonClicked turns off
        // after the first tap.
        view.SetTapToSwichFishVisible(ConfigService.Instance.GetConfigBool(ConfigNames.TAP_TO_SWITCH_FISH));

        MissionService.Instance.OnQuestStatesUpdated += OnQuestStatesUpdated;
        MissionService.Instance.OnDailyTaskUpdated += OnDailyTaskUpdated;

		Singleton<FishCollectionService>.Instance.OnUpgradableFishesUpdated += OnUpgradableFishesUpdated;

		LoginService.Instance.OnFacebookConnectUpdate += OnFacebookConnectUpdate;
        PopupController<FishBowlRewardPopupController>.Instance.OnFishBowlRewardPopupCloseEvent += OnFishCollectionUpdated;
        GameOverController.Instance.OnShowGameOverEvent += OnShowGameOverView;

        // The tutorial loop starts here and has no exit condition; OnReadyToProgress puts the view
        // in its default no-evolution state until a collection update says otherwise.
        StartCoroutine(TutorialLoop());
        OnReadyToProgress();
	}

    private IEnumerator TutorialLoop()
    {
        while (true)
        {
            LobbyTutorialUpdate();
            // Waits for the end of the frame and then for the next frame before checking again.
            yield return new WaitForEndOfFrame();
            yield return null;
        }
    }

    private bool IsLobbyTutorialAvailable()
    {
        // Every condition must hold, so any open or queued popup postpones the tutorial until a
        // later check.
        return GameStateService.Instance.CurrentState == GameState.LOBBY
        && IsPageShowing
        && LobbyController.Instance.IsLobbyShowing
        && IsReadyForLobbyTutorial
        && !PopupManager.Instance.HasAnyPopupShowing
        && !PopupManager.Instance.HasQueuedPopupToShow;
    }

    private void LobbyTutorialUpdate()
    {
        if (IsLobbyTutorialAvailable())
        {
            // A new action is only picked when none is pending; an action in progress, or one
            // waiting for loading, game over or a popup to finish, keeps this slot filled.
            if (tutorialAction == null)
            {
                bool needProfileSetup = !ConfigService.Instance.GetConfigBool(ConfigNames.SETUP_PLAYER_NAME);
                bool needFacebookLogin = !ConfigService.Instance.GetConfigBool(ConfigNames.ATTEMPTED_LOGIN_SOCIAL) && Application.platform != RuntimePlatform.WebGLPlayer;
                bool needFishBowl = Singleton<FishBowlService>.Instance.HasTutorialFishBowl && !ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_CLAIM_FISH_BOWL);
                bool isFirstTimeLobby = !ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP);
                bool isPlayTimeCallout = ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP) && !ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_LETS_BATTLE_CALLOUT);
				// Reads the first collected fish's evolution entry at index 1; it is computed on
				// every pick, even when an earlier case wins.
				bool isFishEvolved = Singleton<FishCollectionService>.Instance.GetCollectedFish(0).GetEvolutionInfo(1).IsReadyToHatch;
                bool needQuestTutorial = MissionService.Instance.IsLobbyQuestTutorialNeeded();
                
                // Cases are tried in priority order and only the first true one acts. The
                // profile-setup and social-login cases open popups without setting tutorialAction,
                // and the social case stores its pref first so it is offered only once. Example: a
                // player who has a name, has had a social attempt, has no tutorial bowl and has
                // not seen the welcome gets LOBBY_WELCOME. Once that finishes its pref is set,
                // isPlayTimeCallout becomes true and START_BATTLE comes next.
                if(needProfileSetup)
                {
                    PopupController<SetupNameTutorialPopupController>.Instance.Show();
                }
                else if (needFacebookLogin)
                {
                    ConfigService.Instance.SetPlayerPref(ConfigNames.ATTEMPTED_LOGIN_SOCIAL, true);
                    LoginService.Instance.ShowLoginSocialPopup();
                }
                else if (needFishBowl)
                {
                    tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_BOWL_SLOT);
                }
                else if(isFirstTimeLobby)
                {
                    tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.LOBBY_WELCOME);
                }
				else if (isPlayTimeCallout) {
					tutorialAction = view.GetLobbyTutorialAction (LobbyTutorialState.START_BATTLE);
				}
        		else if(needQuestTutorial)
                {
                    tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_QUEST_TO_LEARN);
                }
				else if(isFishEvolved)
				{
					tutorialAction = view.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_COLLECTION);
				}

                // If no case set an action, nothing is shown and the loop tries again on a later
                // frame.
                if (tutorialAction != null)
                {
                    ShowLobbyTutorial();
                }
            }
        }
    }
        
	private void ShowLobbyTutorial()
	{
        // Declared before it is assigned so each lambda can unsubscribe itself. While deferred,
        // the action stays pending and blocks new picks. It is retried when loading ends, when the
        // game-over view closes, or when the quest-complete popup closes, checked in that order.
        Action callback = null;
        if(LoadingController.Instance.isLoading)
        {
            callback = () => {
                LoadingController.Instance.OnLoadingFinishedEvent -= callback;
                ShowLobbyTutorial();
            };
            LoadingController.Instance.OnLoadingFinishedEvent += callback;
        }
        else if (GameOverController.Instance.IsShowing) //Hack to force the tutorial to wait for gameOver before playing
        {
            callback = () => {
                GameOverController.Instance.OnClosedGameOverEvent -= callback;
                ShowLobbyTutorial();
            };
            GameOverController.Instance.OnClosedGameOverEvent += callback;
        }
		else if (PopupController<QuestCompletePopupController>.Instance.isVisible) {
			callback = () => {
				PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed -= callback;
				ShowLobbyTutorial();
			};
			PopupController<QuestCompletePopupController>.Instance.OnQuestCompletePopupClosed += callback;
		}
		else if (tutorialAction != null) {
            // Tooltips go to TooltipService; callouts use calloutAction and all other types use
            // frontActions, so a callout and a front action keep separate controllers.
            if(tutorialAction.actionType == LobbyTutorialActionType.TOOLTIP)
            {
                ShowTooltip();
            }
            else if(tutorialAction.actionType != LobbyTutorialActionType.CALLOUT)
            {
                frontActions = ShowLobbyTutorial(frontActions);
            }
            else
            {
                calloutAction = ShowLobbyTutorial(calloutAction);
            }
        }
    }

    private LobbyTutorialActionController ShowLobbyTutorial(LobbyTutorialActionController tutorial)
    {
        // Controllers are created lazily on first use and subscribed to OnActionDoneEvent only
        // then; later calls reuse them with the new action and the player's name.
        if (tutorial == null)
        {
            tutorial = new LobbyTutorialActionController(tutorialAction);
            tutorial.OnActionDoneEvent += OnTutorialActionDone;
        }
        tutorial.Show(tutorialAction, GameDataContainer.PlayerData.Name);
        return tutorial;
    }

    private void ShowTooltip()
    {
        Action callback = null;
        // One-shot subscription: the handler removes itself before reporting completion, so later
        // tooltip completions do not reach this page.
        callback = () =>
            {
                 TooltipService.Instance.OnActionDoneEvent -= callback;
                 OnTutorialActionDone();
            };
        TooltipService.Instance.OnActionDoneEvent += callback;
        TooltipService.Instance.ShowTooltip(tutorialAction);
    }

    private void OnTutorialActionDone()
    {
        if (tutorialAction != null)
        {
            // Only the welcome tooltip and the battle callout store their completion here; other
            // states are picked again as long as their own conditions in LobbyTutorialUpdate still
            // hold.
            switch (tutorialAction.tutorialState)
            {
                case LobbyTutorialState.LOBBY_WELCOME:
                    ConfigService.Instance.SetPlayerPref(ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP, true);
                    break;
                case LobbyTutorialState.START_BATTLE:
                    ConfigService.Instance.SetPlayerPref(ConfigNames.TUTORIAL_LETS_BATTLE_CALLOUT, true);
                    break;
                default:
                    break;
            }
            // The clear is put off to the next frame, so the polling loop cannot pick another
            // action in the same frame this one finishes.
            MonoSingleton<UnityTaskManager>.Instance.StartWaitForNextFrame(()=> {tutorialAction = null;});
        }
        else
        {
            UnityEngine.Debug.LogError("OnTutorialActionDone but tutorialAction is NULL for some reason");
        }
    }

	/// <summary>
	/// isEvoNotified is set once an evolution notice has been shown since the page opened,
	/// isBreeding is true while any fish set's next evolution is hatching, and checkUpdate is the
	/// repeating task started by ShowPage.
	/// </summary>
	bool isEvoNotified;
	bool isBreeding;
    private Task checkUpdate;
    
    private void OnGetFreeShellsClicked()
    {
        PopupManager.Instance.Open<GetFreeShellPopupController>();
        PopupController<GetFreeShellPopupController>.Instance.Show();
    }
    
    private void OnFishButtonClicked() {
		if (OnFishButtonClickedEvent != null)
        {
			OnFishButtonClickedEvent();
		}

        // The hint is hidden and its pref stored as false, so it stays hidden in later sessions.
        view.SetTapToSwichFishVisible(false);
        ConfigService.Instance.SetPlayerPref(ConfigNames.TAP_TO_SWITCH_FISH, false);
	}
	
	private void OnPlayButtonClicked() 
	{
		if (OnPlayButtonClickedEvent != null)
        {
			OnPlayButtonClickedEvent();
		}
    }
    	private void OnUpgradableFishesUpdated(int count)
	{
		// The count is ignored; the first call only marks the fish collection as ready for the
		// tutorial.
		IsFishCollectionInited = true;
	}
    private void OnFishCollectionUpdated()
    {
		// Only the first set with a next evolution ready to hatch or ready to collect is used, and
		// within that set hatching wins over collecting. The name shown is that of the last
		// evolution in that state; for example, evolutions A and B both ready to hatch give B.
		// With no such set, the view returns to its default state.
		isBreeding = Singleton<FishCollectionService>.Instance.GetAllFishSets().Any(x => x.IsNextEvoIsHatching);
        var filteredFishSet =Singleton<FishCollectionService>.Instance.GetAllFishSets().FirstOrDefault(f=>(f.IsNextEvoReadyToHatch|| f.IsNextEvoReadyToCollect));

        if (filteredFishSet != null){
            if (filteredFishSet.IsNextEvoReadyToHatch){
                OnReadyToUnlockEvo(filteredFishSet.Evolutions.Where(e=>e.IsReadyToHatch).Last().Name);
            }
            else if (filteredFishSet.IsNextEvoReadyToCollect){
                OnReadyToCollectEvo(filteredFishSet.Evolutions.Where(e=>e.IsReadyToCollect).Last().Name);
            }
        }else {
            OnReadyToProgress();
        }
    }

    private void OnReadyToUnlockEvo(string evoName)
    {
        isEvoNotified = true;
        view.OnReadyToUnlockEvo(evoName);
    }

    private void OnReadyToCollectEvo(string evoName)
    {
        isEvoNotified = true;
        view.OnReadyToCollect(evoName);
    }

    private void OnReadyToProgress()
    {
        view.OnReadyToProgress();
    }

    private void OnFacebookConnectUpdate(bool isFBConnected)
    {
        // The button shows the connected state when Facebook is connected or the connect bonus was
        // already received.
        view.UpdateFacebookButton(isFBConnected || GameDataContainer.PlayerData.ReceivedFbConnectBonus);
    }

    private void OnDailyTaskUpdated()
    {
    }

    private void OnQuestStatesUpdated()
    {
        // The arguments are: no quests at all, new quests present, and quests to claim; the first
        // update also marks quests as ready for the tutorial.
        view.UpdateQuestButton(MissionService.Instance.GetQuestsCount() == 0, MissionService.Instance.HasNewQuests(), MissionService.Instance.HasQuestsToClaim());
        IsQuestInited = true;
    }

    private void OnQuestButtonClicked()
    {
        MissionService.Instance.ShowQuestPopup();
    }
    
    private void OnSaleButtonClicked()
    {
        TapjoyService.Instance.ShowStarterPack();
    }

    private void OnDailyRewardClicked()
    {
        DailyRewardService.Instance.TryQueueToPromptPopup();
    }

	public override void ShowPage (bool flag)
	{
		base.ShowPage (flag);

        IsPageShowing = flag;

		view.ShowPage (flag);

        // On each show the quest popup is queued and any earlier repeating task is cancelled, so
        // only one runs. The notice flag is then reset before a new check task starts with an
        // interval of 1000.
        if(flag)
        {
            PopupController<QuestPopupController>.Instance.QueueShow();

        	if(checkUpdate!=null)
            	checkUpdate.Cancel();

            isEvoNotified = false;
            checkUpdate = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(CheckForFishCollectionUpdate, 1000);
        }
	}

	private void OnFishSetUpdated()
	{
		ChangeFish (selectedFishSet);
	}

	public void ChangeFish(FishSet fishSet)
	{
		// Unsubscribes from the old set first, so only the selected set's updates refresh the
		// view; a refresh reselects the same set, which leaves exactly one subscription.
		if(selectedFishSet!=null)
			selectedFishSet.OnUpdated -= OnFishSetUpdated;

		selectedFishSet = fishSet;
		selectedFishSet.OnUpdated += OnFishSetUpdated;
        view.SetFish(fishSet);
	}

	public void ChangeFishSkin(sbyte FishId, sbyte skinId)
    {
        view.SetFishSkin(FishId, skinId);
    }

    private void OnShowGameOverView()
    {
        // A front action interrupted by the game-over view is reset and dropped, letting the
        // polling loop pick again later; tooltips and callouts are left as they are.
        if (frontActions != null && frontActions.IsShowing)
        {
            frontActions.Reset();
            tutorialAction = null;
        }
    }
    public void SetDoubleCoinDayState(bool isOn) {
		view.SetDoubleCoinDayState(isOn);
    }

    public void UpdateUnlockStatusForButton(int gamePlayed)
    {
        view.UpdateUnlockStatusForButton(gamePlayed);
    }

    private bool CheckForFishCollectionUpdate()
    {
        // Refreshes the evolution notice, then returns whether the page is showing, no notice has
        // been made since it opened, and a fish set is hatching; this value goes back to the
        // repeating task. Example: once a hatch-ready set triggers OnReadyToUnlockEvo,
        // isEvoNotified is true and the result is false.
        OnFishCollectionUpdated();
        return IsPageShowing && !isEvoNotified && isBreeding;
    }
}
