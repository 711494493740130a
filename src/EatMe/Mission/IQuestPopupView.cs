/*
 * Quest popup contract: a presenter supplies missions to list or summarize, and the view raises
 * events to claim, close, refresh missions or show a tutorial tooltip. StopAllCoroutines is part
 * of the contract, so callers can halt the view's running routines.
 */
using BranoVex.Util;
using System;
using Calleza.Packets;
using EatMe.Tutorial;

namespace EatMe.Mission
{
    public interface IQuestPopupView : IView, IGetLobbyTutorialAction
    {
        
        event Action<int> OnRequestClaimQuestEvent;
        event Action OnRequestCloseEvent;
        event Action OnRequestUpdateMissionsEvent;
        event Action<LobbyTutorialAction> OnRequestShowTooltipEvent;
        event Action<int, Calleza.Enums.DailyTaskPeriod> OnRequestClaimTaskAndClose;
        

        void DisplayQuestPopup(Mission[] Quests);
        void StartNewQuestAnimation();
        void StopAllCoroutines();
        void ShowMissionsInfo(Mission dailyMission, Mission weeklyMission, bool canClaimReward);
    }
}
