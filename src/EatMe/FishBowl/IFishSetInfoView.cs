/*
 * Contract for the fish set info screen. It raises events for customizing, closing, bonus and
 * statistics clicks, and sbyte-tagged actions on skins, breeding, evolutions, models and
 * collecting. A presenter fills it through UpdateFishSetInfo and reads or sets the selected
 * evolution id.
 */
using System;
using BranoVex.Util;
using EatMe.Tutorial;
using EatMe.FishCollection;

namespace EatMe.FishBowl
{
    public interface IFishSetInfoView : IView, IGetLobbyTutorialAction
    {
        event Action OnCustomizeClickedEvent;
        event Action OnRequestClose;
        event Action<sbyte> OnClickSkin;
        event Action<sbyte> OnRequestStartBreedingEvent;
        event Action<sbyte> OnRequestSpeedupBreedingEvent;
        event Action<sbyte> OnRequestClaimEvolutionEvent;
        event Action<sbyte> OnSelectFishModelEvent;
        event Action<sbyte> OnRequestCollectEvent;
        event Action OnBonusClickedEvent;
        event Action OnStatiticClickedEvent;

        int SelectedEvolutionId { get; set; }

        void UpdateFishSetInfo(FishSet fishSetSet, int defaultSelectedEvolution);

    }
}
