/*
 * Popup contract showing a collected evolution by fish type, evolution and skin, with a close
 * event.
 */
using EatMe.Character;
using Calleza.Enums;
using BranoVex.Util;
using System;

namespace EatMe.FishCollection
{
    public interface IEvoCollectedPopupView : IView
    {
        event Action OnRequestCloseEvent;
        void UpdateFishSetData(FishType type, sbyte evo, Int32 skin);
    }
}
