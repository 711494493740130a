/*
 * Game mode box view with info and join button events, plus methods named for each click.
 */
using System;
using BranoVex.Util;
using Calleza.Enums;

namespace EatMe.GameMode
{

    public interface IModeBoxView : IView
    {
        event Action<object> InfoButtonClicked;
        event Action JoinButtonClicked;

        void OnInfoButtonClicked();
        void OnJoinButtonClicked();
    }
}
