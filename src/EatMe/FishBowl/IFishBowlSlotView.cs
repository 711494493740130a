/*
 * Contract for one fish bowl slot on screen: a presenter moves it between locked, unlocking,
 * unlocked and empty states, updates the countdown, and hears back clicks and animation
 * completion.
 */
using System;
using Calleza.Packets;
using EatMe.Tutorial;

namespace EatMe.FishBowl
{


    public interface IFishBowlSlotView : IGetLobbyTutorialAction
    {
        event Action OnClicked;
        event Action OnAnimationCompleted;

        void UpdateToUnlocked(FishBowlTemplate template);
        void UpdateToEmpty();
        void UpdateToLocked(FishBowlTemplate template);
        void UpdateToLockedWithAnimation(FishBowlTemplate template);
        void UpdateToUnlocking(FishBowlTemplate template, int timeLeftUntilUnlockSec, int costToForceUnlock);
        void UpdateUnlockTimeLeftCounter(int timeLeftInSec);

        bool IsPlayFlyingAnimation { get; }
    }
}
