/*
 * The contract the reward popup controller uses to drive its view and to hear back about close and
 * tutorial requests.
 */
using UnityEngine;
using System;
using BranoVex.Util;
using EatMe.Tutorial;
using Calleza.Enums;

namespace EatMe.FishBowl
{
    public interface IFishBowlRewardPopupView : IView
    {
        event Action OnRequestClose;
        event Action<LobbyTutorialAction> OnRequestLobbyTutorial;
        void DisplayRewards(FishBowlRewardData[] rewards, FishBowlRarity rarity);
        void ForceClosePopup();
    }
}
