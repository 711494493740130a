/*
 * Mode selection popup contract: outer-click, GameType selection and close events, each with a
 * same-named On method.
 */
using System;
using BranoVex.Util;
using Calleza.Packets;
using Calleza.Enums;

namespace EatMe.GameMode
{
    
    public interface IModeSelectionPopupView: IView
    {
        event Action OuterButtonClicked;
        event Action<GameType> ModeSelected;
        event Action Closed;

        void OnOuterButtonClicked();
        void OnModeSelected(GameType type);
        void OnClosed();
    }
}
