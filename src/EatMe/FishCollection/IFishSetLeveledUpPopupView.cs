/*
 * Popup contract showing a leveled-up FishSet, with a close request event.
 */
using System;
using BranoVex.Util;

namespace EatMe.FishCollection
{
    public interface IFishSetLeveledUpPopupView : IView
    {
        event Action OnRequestCloseEvent;
        void UpdateFishSetData(FishSet collection);
    }
}
