/*
 * Controls the fish set info view and refreshes it whenever the shown fish set changes. It
 * forwards the view's requests to the collection service and popups: breeding, speed-up,
 * collecting, skin selection, and the bonus and statistics popups. Show swaps the fish set
 * subscription, restarts a repeating claim check and runs the customize tutorial chain; Hide
 * cancels that check and raises OnRequestClose. The tutorial chain advances through OnActionDone,
 * using the last action stored in tutorialAction. Callout steps and all other steps each reuse
 * their own cached LobbyTutorialActionController.
 */
using System;

using EatMe.Config;
using EatMe.FishBowl;
using EatMe.UI.Bubble;
using EatMe.UI.Announcements;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.GameData;
using EatMe.FishCollection;

using BranoVex.Util;
using BranoVex.Util.TaskManager;
using BranoVex.InAppPurchase;

namespace EatMe.FishBowl
{
    public class FishSetInfoController : Controller<IFishSetInfoView>
    {
        public event Action OnRequestClose;

        private FishSet fishSetSet;
        private RepeatableTask readyToClaimTask;
        private LobbyTutorialActionController callout;
        private LobbyTutorialActionController tutorial;
        private LobbyTutorialAction tutorialAction;

        public bool IsShowing
        {
            get;
            private set;
        }

        public bool IsShowingSkinPanel
        {
            get;
            set;
        }

        public FishSetInfoController(IFishSetInfoView view)
        {
            View = view;
            RegisterCallbacks();
        }

        public override void Initialize()
        {

        }

        /// <summary>
        /// Called once from the constructor. Most of these handlers read fishSetSet, so they expect
        /// Show to have set a fish set before the view raises them.
        /// </summary>
        private void RegisterCallbacks()
        {
            View.OnClickSkin += (sbyte skinId)=>{
                BranoVex.Util.Singleton<FishCollectionService>.Instance.SelectSkin(fishSetSet.FishId, skinId);
            };
            View.OnRequestClose += Hide;
            View.OnRequestStartBreedingEvent += RequestStartBreeding;
            View.OnRequestSpeedupBreedingEvent += RequestSpeedupBreeding;
            View.OnRequestCollectEvent += RequestCollect;
            View.OnSelectFishModelEvent += RequestSelectFishModel;
            View.OnBonusClickedEvent += RequestOpenBonusPopup;
            View.OnStatiticClickedEvent += RequestOpenStatiticPopup;

            View.OnCustomizeClickedEvent += OnSwitchToSkinPanel;
        }
        /// <summary>
        /// Only acts once Show has created the claim task; before that, closing raises no event and
        /// leaves IsShowing unchanged.
        /// </summary>
        public void Hide()
        {
            if(readyToClaimTask != null)
            {
                readyToClaimTask.Cancel();   
                if(OnRequestClose != null)
                {
                    OnRequestClose();
                }
                IsShowing = false;
            }
        }

        private void RequestStartBreeding(sbyte evolutionId)
        {
            Singleton<FishCollectionService>.Instance.StartBreeding(fishSetSet.FishId, evolutionId);
        }

        /// <summary>
        /// Removing the handler from the previous set first keeps a single subscription, so updates
        /// from a set that is no longer shown do not redraw the view.
        /// </summary>
        public void Show(FishSet fishSetSet, int selectedEvolution)
        {
            if(this.fishSetSet != null)
            {
                this.fishSetSet.OnUpdated -= OnFishUpdated;
            }

            this.fishSetSet = fishSetSet;
            this.fishSetSet.OnUpdated += OnFishUpdated;

            if(readyToClaimTask != null)
            {
                readyToClaimTask.Cancel();
            }
            // Any earlier repeating check is cancelled just above, so only one loop polls the
            // current set; this one is registered with an interval argument of 1000.
            readyToClaimTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(CheckClaimEvolutionLoop, 1000);

            UpdateView(selectedEvolution);
            LobbyTutorial();

            IsShowing = true;
        }

        public void ShowCustomizeTooltip(bool flag)
        {
            
        }

        /// <summary>
        /// Redraws using the evolution the view currently has selected, so an update does not
        /// change the user's selection.
        /// </summary>
        private void OnFishUpdated()
        {
            Debug.Log("=== FishSetInfoController OnFishUpdated ===");
            UpdateView(View.SelectedEvolutionId);
        }

        private void UpdateView(int selectedEvolution)
        {
            Debug.LogFormat("=== UpdateView {0} ===", selectedEvolution);
            View.UpdateFishSetInfo(fishSetSet, selectedEvolution);
        }

        /// <summary>
        /// When a claimable evolution exists, the view is switched to it and false is returned;
        /// otherwise true is returned.
        /// </summary>
        private bool CheckClaimEvolutionLoop() 
        {
            sbyte evolutionId;
            if(fishSetSet.HasClaimableEvolution(out evolutionId))
            {
                View.UpdateFishSetInfo(fishSetSet, evolutionId);
                return false;
            }
            else
            {
                return true;
            }
        }

        private void RequestCollect(sbyte evolutionId)
        {
            Singleton<FishCollectionService>.Instance.ClaimEvolution(fishSetSet.FishId, evolutionId);
            View.UpdateFishSetInfo(fishSetSet, evolutionId);
        }

        private void RequestSpeedupBreeding(sbyte evolutionId)
        {
            if(fishSetSet != null)
            {
                // The cost is derived from the remaining breeding time of that evolution, and the
                // same time value is passed on to SpeedupBreeding.
                long timeLeftInMs = fishSetSet.GetEvolutionInfo(evolutionId).TimeRemainingMs;
                int cost = Singleton<FishCollectionService>.Instance.GetCostToSpeedupBreeding(timeLeftInMs);

                if(Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost))
                {
                    Singleton<FishCollectionService>.Instance.SpeedupBreeding(fishSetSet.FishId, evolutionId, timeLeftInMs);
                    if(View != null)
                    {
                        View.UpdateFishSetInfo(fishSetSet, evolutionId);
                    }
                    else
                    {
                        Debug.LogWarning("RequestSpeedupBreeding - Try to UpdateFishSetInfo but View is NULL for somereason");
                    }
                }
                else
                {
                    // Without enough premium currency nothing is changed, and the
                    // not-enough-diamond popup opens instead.
                    PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND, AcquireItemSource.NOT_ENOUGH_FISHBOWL_OPEN_NOW);
                }                
            }
            else
            {
                Debug.LogWarning("RequestSpeedupBreeding but fishSet is NULL for somereason");
            }            
        }

        /// <summary>
        /// Selecting an evolution with at least one part found re-runs Show, which restarts the
        /// claim check and the tutorial check. Any other evolution only shows an announcement.
        /// </summary>
        private void RequestSelectFishModel(sbyte evolutionId)
        {
            if(fishSetSet.GetEvolutionInfo(evolutionId).HasFoundAnyParts())
            {
                Show(fishSetSet, evolutionId);
            }
            else
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.EVOLUTION_NOT_OWNED);
            }
        }

        private void RequestOpenBonusPopup()
        {
            PopupController<BonusPopupController>.Instance.ShowBonusPopup(fishSetSet.GetBonuses());
        }

        private void RequestOpenStatiticPopup()
        {
            PopupController<FishInfoPopupController>.Instance.ShowFishInfoPopup(fishSetSet);
        }

#region Tutorial
        /// <summary>
        /// The chain starts only when the quest skin tooltip flag is on and the customize callout
        /// flag is still false.
        /// </summary>
        private void LobbyTutorial()
        {
            if(EatMe.Scripts.Util.MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.TUTORIAL_QUEST_SKIN_TOOLTIP)
                && EatMe.Scripts.Util.MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.TUTORIAL_FISHSETINFO_TAP_CUSTOMIZE_CALLOUT) == false)
            {
                ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.TAP_CUSTOMIZE));
            }
        }

        private void ShowLobbyTutorial(LobbyTutorialAction action)
        {
            tutorialAction = action;
            if(action != null)
            {
                if(action.actionType == LobbyTutorialActionType.CALLOUT)
                {
                    callout = ShowLobbyTutorial(callout);
                }
                else
                {
                    tutorial = ShowLobbyTutorial(tutorial);
                }
            }
        }

        /// <summary>
        /// Creates the controller on first use and subscribes OnActionDone only then, so reusing
        /// the controller later does not add a second handler.
        /// </summary>
        private LobbyTutorialActionController ShowLobbyTutorial(LobbyTutorialActionController controller)
        {
            if(controller == null)
            {
                controller = new LobbyTutorialActionController(tutorialAction);
                controller.OnActionDoneEvent += OnActionDone;
            }
            controller.Show(tutorialAction);
            return controller;
        }

        /// <summary>
        /// Steps run TAP_CUSTOMIZE, then INTRO_FISH_SKIN, then TAP_SKIN_ICON. Finishing the last
        /// step sets the customize callout player pref to true, under the same name that
        /// LobbyTutorial requires to be false.
        /// </summary>
        private void OnActionDone()
        {
            switch(tutorialAction.tutorialState)
            {
                case LobbyTutorialState.TAP_CUSTOMIZE:
                    ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.INTRO_FISH_SKIN));
                    break;
    
                case LobbyTutorialState.INTRO_FISH_SKIN:
                    ShowLobbyTutorial(View.GetLobbyTutorialAction(LobbyTutorialState.TAP_SKIN_ICON));
                    break;

                case LobbyTutorialState.TAP_SKIN_ICON:
                    MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_FISHSETINFO_TAP_CUSTOMIZE_CALLOUT, true);
                    break;
            }
        }

#endregion Tutorial

        private void OnSwitchToSkinPanel()
        {
            IsShowingSkinPanel = true;
        }
    }
}
