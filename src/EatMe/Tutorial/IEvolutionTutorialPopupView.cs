/*
 * Popup contract that shows a FishSet for the evolution tutorial.
 */
using System;
using EatMe.FishCollection;
using BranoVex.Util;

namespace EatMe.Tutorial
{
    public interface IEvolutionTutorialPopupView : IView
    {
        event Action OnRequestClosePopupEvent;

        void Show(FishSet fishSet);
    }
}
