/*
 * Declares one fish set entry in a custom scroll view. Its int-keyed events request an info popup,
 * selection, collection or refresh. Its methods bind a FishSet, reparent the entry, mark it
 * selected and switch between lobby and page display.
 */
using BranoVex.CustomScrollview;
using BranoVex.Util;
using System;
using UnityEngine;
using EatMe.FishCollection;
using EatMe.Tutorial;

public interface IFishSetView : IGetLobbyTutorialAction, ICustomScrollviewItem, IView
{
    // Event
    event Action<int> OnRequestFishSetInfoPopupEvent;
    event Action<int> OnRequestSelectFishSetEvent;
    event Action<int> OnRequestCollectFishSetEvent;
    event Action<int> OnRequestUpdateFishSetByIdEvent;

    // Method
    void UpdateFishSetController(FishSet fishSetSet);
    void SetParent(Transform gameObject);
    void UpdateFishSetSelected(bool selected);
    void ShowLobby(bool flag);
    void ShowPage();
}
