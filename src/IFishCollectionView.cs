/*
 * Declares the contract for a fish collection screen. Listeners subscribe to its events for fish
 * selection, skin equip and buy requests, evolve clicks, tween completion and back navigation.
 * Callers drive the grid, top bar, sets scroll view and evolution panel through its methods.
 */
using BranoVex.Util;
using System;
using UnityEngine;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.Tutorial;

public interface IFishCollectionView : IGetLobbyTutorialAction, IView
{
    // Event
    event Action<int> OnUpdateSelectedFishEvent;
    event Action<sbyte, sbyte> OnRequestEquipSkinEvent;
    event Action<sbyte, sbyte> OnRequestBuySkinEvent;
    /// <summary>
    /// Passes an int index, the same kind of argument that SetSelectedFish and IsItemAlreadyCenter
    /// take.
    /// </summary>
    event Action<int> OnCenterItemMoveTweenCompletedEvent;
    event Action<sbyte, sbyte> OnEvloveFishIconClickedEvent;
    event Action<sbyte, sbyte> OnCollectEvloveFishClickedEvent;
    event Action OnBackClickedEvent;

    // Property
    Transform FishSetParentTransform { get; }
    IFishSetInfoView FishSetInfoView { get; }
    Transform ViewTransform { get; }

    // Method
    void SetGridActive(bool active);
    void SetSelectedFish(int index);
    bool IsItemAlreadyCenter(int index);
    void SetParent(Transform parent);
    void UpdateTopBarEvolutionsCount(int collectedEvolutions, int totalEvolutions);
    void InitializeFishSetsScrollview();
    void UpdateEvolutionPanelView(FishSet fishSet);
    void SetActive(bool active);
    void SwitchBackToFishSetInfoView();
}
