using System;
using BranoVex.Util;
using EatMe.Tutorial;

namespace EatMe.FishBowl
{
    /// <summary>
    /// View contract of the popup for one fish bowl: every button goes out as an event, and the
    /// controller redraws it from a FishBowlPopupTemplate.
    /// </summary>
    public interface IFishBowlPopupView : IView, IGetLobbyTutorialAction
    {
        event Action OnRequestForceOpen;
        event Action OnRequestUnlock;
        event Action OnRequestClose;
        /// <summary>
        /// Raised once the show animation has finished, so a tutorial can point at the buttons.
        /// </summary>
        event Action OnReadyForLobbyTutorial;
        event Action OnRequestWatchVideoEvent;

        void SetupView(FishBowlPopupTemplate template);
        void OnUpdateUnlockTimeLeftSec(FishBowlPopupTemplate template);
        void HidePopup();
    }
}
