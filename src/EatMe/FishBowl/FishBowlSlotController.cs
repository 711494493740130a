/*
 * Links one FishBowl model to one slot view by subscribing to the events of both when it is
 * created, so that model changes re-render the view and taps on the view start the matching
 * service request or popup. Rendering is chosen from the bowl's Unlocked flag first and then from
 * its state, and the same state checks decide which lobby tutorial step this slot offers.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using Calleza.Enums;
using BranoVex.Util;
using System;

namespace EatMe.FishBowl
{
    public class FishBowlSlotController : IGetLobbyTutorialAction
    {
        private readonly FishBowl fishBowl;
        private readonly IFishBowlSlotView slotView;

        public event Action OnAnimationCompletedEvent;

        /// <summary>
        /// Internal, so instances come from FishBowlService.CreateFishBowlSlotController, which
        /// hands over the bowl for the requested slot.
        /// </summary>
        internal FishBowlSlotController(FishBowl fishBowl, IFishBowlSlotView slotView)
        {
            this.fishBowl = fishBowl;
            this.slotView = slotView;
            RegisterCallbacks();
        }

        private void RegisterCallbacks()
        {
            fishBowl.OnUpdated += OnFishBowlUpdated;
            fishBowl.OnTimeLeftSecUpdate += OnTimeLeftSecUpdate;
            slotView.OnClicked += OnClickedFishBowlHandler;
            slotView.OnAnimationCompleted += OnSlotAnimationCompleted;
        }

        /// <summary>
        /// Each countdown tick redraws the whole slot, so the displayed force-open cost also
        /// updates every second.
        /// </summary>
        private void OnTimeLeftSecUpdate(int timeInSec)
        {
            slotView.UpdateUnlockTimeLeftCounter(timeInSec);
            UpdateFishBowlByState();
        }

        /// <summary>
        /// An unlocked bowl sends an open request, first recording the tutorial claim preference
        /// when it is the tutorial bowl. Locked and unlocking bowls both show the bowl popup, and
        /// taps on slots in any other state do nothing.
        /// </summary>
        private void OnClickedFishBowlHandler()
        {
            Debug.LogFormat("Tapped Fish Bowl Slot {0} with state {1}", fishBowl.SlotId, fishBowl.State);
            if (fishBowl.Unlocked)
            {
                if (fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
                {
                    MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_CLAIM_FISH_BOWL, true);
                }
                Singleton<FishBowlService>.Instance.RequestOpenFishBowl(fishBowl.SlotId);
            }
            else if (fishBowl.State == FishBowlSlotState.LOCKED)
            {
                PopupController<FishBowlPopupController>.Instance.ShowFishBowlPopup(fishBowl);
            }
            else if (fishBowl.State == FishBowlSlotState.UNLOCKING)
            {
                PopupController<FishBowlPopupController>.Instance.ShowFishBowlPopup(fishBowl);
            }
        }

        private void OnFishBowlUpdated()
        {
            // Unlocked takes precedence over State, so an unlocked bowl is never drawn by the
            // state switch here.
            if (fishBowl.Unlocked)
            {
                slotView.UpdateToUnlocked(fishBowl.Template);
            }
            else
            {
                UpdateFishBowlByState();
            }
        }

        /// <summary>
        /// Only EMPTY, LOCKED and UNLOCKING change the view; any other state leaves it as it was. A
        /// newly received locked bowl is shown with the arrival animation.
        /// </summary>
        private void UpdateFishBowlByState()
        {
            switch (fishBowl.State)
            {
                case FishBowlSlotState.EMPTY:
                    slotView.UpdateToEmpty();
                    break;

                case FishBowlSlotState.LOCKED:
                    if(fishBowl.IsNewFishBowl)
                    {
                        slotView.UpdateToLockedWithAnimation(fishBowl.Template);
                    }
                    else
                    {
                        slotView.UpdateToLocked(fishBowl.Template);
                    }
                    break;

                case FishBowlSlotState.UNLOCKING:
                    slotView.UpdateToUnlocking(fishBowl.Template, fishBowl.TimeLeftUntilUnlockInSec, Singleton<FishBowlService>.Instance.GetCostToForceOpen(fishBowl));
                    break;
            }
        }

        private void OnSlotAnimationCompleted()
        {
            if (OnAnimationCompletedEvent != null)
            {
                OnAnimationCompletedEvent();
            }
        }

        #region IGetLobbyTutorialAction implementation

        public bool HasTutorialFishBowlInSlot
        {
            get { return fishBowl.State != FishBowlSlotState.EMPTY && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL; }
        }

        /// <summary>
        /// Returns null while the slot's flying animation plays, while the bowl popup is visible,
        /// or when the slot does not hold a locked or unlocking tutorial bowl. A locked tutorial
        /// bowl points to tapping the slot, or to force open if another unlock is already running.
        /// An unlocking one points to tapping the slot until it becomes unlocked, and then to
        /// opening it.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            if (!slotView.IsPlayFlyingAnimation)
            {
                if (fishBowl.State == FishBowlSlotState.LOCKED && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
                {
                    if (!Singleton<FishBowlService>.Instance.TooManyUnlocksInProgress())
                    {
                        if (!PopupController<FishBowlPopupController>.Instance.isVisible)
                        {
                            return slotView.GetLobbyTutorialAction(LobbyTutorialState.TAP_FISH_BOWL_SLOT);
                        }
                    }
                    else if (!PopupController<FishBowlPopupController>.Instance.isVisible)
                    {
                        return slotView.GetLobbyTutorialAction(LobbyTutorialState.TAP_FORCE_OPEN);
                    }
                }
                else if (fishBowl.State == FishBowlSlotState.UNLOCKING && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL)
                {
                    if (!PopupController<FishBowlPopupController>.Instance.isVisible)
                    {
                        return slotView.GetLobbyTutorialAction(fishBowl.Unlocked == false ? LobbyTutorialState.TAP_FISH_BOWL_SLOT : LobbyTutorialState.TAP_OPEN);
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
