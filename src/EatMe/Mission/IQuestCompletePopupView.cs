/*
 * Popup contract that shows one finished Mission and raises an event to close.
 */
using BranoVex.Util;
using Calleza.Packets;
using System;
using EatMe.FishCollection;
using Calleza.Enums;

namespace EatMe.Mission
{
    public interface IQuestCompletePopupView : IView
    {
        event Action OnRequestClosePopupEvent;
        void ShowPopup(Mission mission);
    }
}
