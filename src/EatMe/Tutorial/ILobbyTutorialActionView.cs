/*
 * Contract for showing, hiding, resetting and raising a tutorial action overlay, with an event
 * when the action is done.
 */
using System;
using BranoVex.Util;

namespace EatMe.Tutorial
{
    
    public interface ILobbyTutorialActionView : IView
    {
        event Action OnActionDoneEvent;

        void ShowLobbyTutorialAction(LobbyTutorialAction action);
        void Hide();
        void Reset();
        void BringToFront();
    }
}
