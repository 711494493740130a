using System;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;

namespace EatMe.Mission
{
    /// <summary>
    /// Quest popup: lists the open quests and the daily and weekly task, and while it is shown
    /// follows every mission update. Claiming a quest goes out through OnRequestClaimQuest;
    /// claiming a task is sent here and closes the popup. The first visits walk the player
    /// through the tutorial quests, and later the buy skin quest.
    /// </summary>
    public class QuestPopupController : PopupViewController<QuestPopupController, IQuestPopupView>
    {
        public event Action OnClosedEvent;
        public event Action<int> OnRequestClaimQuest;

        private LobbyTutorialActionController tutorial;
        private LobbyTutorialAction tutorialAction;
        private bool isListeningToMissions;

        protected override void Awake()
        {
            base.Awake();

            View.OnRequestClaimQuestEvent += RequestClaimQuest;
            View.OnRequestClaimTaskAndClose += RequestClaimTaskAndClose;
            View.OnRequestCloseEvent += Hide;
            View.OnRequestUpdateMissionsEvent += UpdateMissions;
            View.OnRequestShowTooltipEvent += ShowTooltip;
        }

        public override void Show()
        {
            base.Show();

            // The service is only listened to while the popup is up, and is reached only now, so
            // creating the service (which reaches this popup) cannot loop.
            if (!isListeningToMissions)
            {
                MissionService.Instance.OnQuestStatesUpdated += UpdateMissions;
                MissionService.Instance.OnDailyTaskUpdated += UpdateMissions;
                isListeningToMissions = true;
            }

            UpdateMissions();
            View.StartNewQuestAnimation();
            LobbyTutorial();
        }

        /// <summary>
        /// OnClosedEvent is raised only when the popup was actually up, so the missions are
        /// marked seen once per viewing.
        /// </summary>
        public override void Hide()
        {
            bool wasShown = isPopupShown;

            View.StopAllCoroutines();
            base.Hide();

            if (isListeningToMissions)
            {
                MissionService.Instance.OnQuestStatesUpdated -= UpdateMissions;
                MissionService.Instance.OnDailyTaskUpdated -= UpdateMissions;
                isListeningToMissions = false;
            }

            if (wasShown && OnClosedEvent != null)
            {
                OnClosedEvent();
            }
        }

        /// <summary>
        /// The daily and weekly rows are shown once both tasks have arrived.
        /// </summary>
        private void UpdateMissions()
        {
            View.DisplayQuestPopup(MissionService.Instance.GetQuestMisions());

            Mission dailyMission;
            Mission weeklyMission;
            if (MissionService.Instance.MissionPeriod.TryGetValue(DailyTaskPeriod.DAILY, out dailyMission)
                && MissionService.Instance.MissionPeriod.TryGetValue(DailyTaskPeriod.WEEKLY, out weeklyMission))
            {
                View.ShowMissionsInfo(dailyMission, weeklyMission, CanClaim(dailyMission) || CanClaim(weeklyMission));
            }
        }

        private static bool CanClaim(Mission mission)
        {
            return mission.Completed && !mission.HasClaimed;
        }

        private void RequestClaimQuest(int questId)
        {
            if (OnRequestClaimQuest != null)
            {
                OnRequestClaimQuest(questId);
            }
        }

        private void RequestClaimTaskAndClose(int taskId, DailyTaskPeriod period)
        {
            MissionService.Instance.ClaimDailyTaskReward(taskId, period);
            Hide();
        }

        private void ShowTooltip(LobbyTutorialAction action)
        {
            Singleton<TooltipService>.Instance.ShowTooltip(action);
        }

#region Tutorial
        /// <summary>
        /// The quest intro runs until the first tutorial quest is claimed; the buy skin quest is
        /// introduced once.
        /// </summary>
        private void LobbyTutorial()
        {
            if (MissionService.Instance.IsLobbyQuestTutorialNeeded())
            {
                ShowLobbyTutorial(LobbyTutorialState.INTRO_QUEST);
            }
            else if (MissionService.Instance.HasBuySkinQuest()
                && !MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.TUTORIAL_QUEST_SKIN_TOOLTIP))
            {
                ShowLobbyTutorial(LobbyTutorialState.INTRO_BUY_SKIN_QUEST);
            }
        }

        /// <summary>
        /// A step the popup has nothing to point at (its quest is missing) is passed over.
        /// </summary>
        private void ShowLobbyTutorial(LobbyTutorialState state)
        {
            tutorialAction = View.GetLobbyTutorialAction(state);
            if (tutorialAction == null)
            {
                OnLobbyTutorialStepDone(state);
                return;
            }

            if (tutorial == null)
            {
                tutorial = new LobbyTutorialActionController(tutorialAction);
                tutorial.OnActionDoneEvent += OnActionDone;
            }
            tutorial.Show(tutorialAction);
        }

        private void OnActionDone()
        {
            OnLobbyTutorialStepDone(tutorialAction.tutorialState);
        }

        /// <summary>
        /// Steps run intro, evolution quest, proving grounds quest, then closing the popup, after
        /// which the intro is recorded as done.
        /// </summary>
        private void OnLobbyTutorialStepDone(LobbyTutorialState state)
        {
            switch (state)
            {
                case LobbyTutorialState.INTRO_QUEST:
                    ShowLobbyTutorial(LobbyTutorialState.INTRO_QUEST_1);
                    break;
                case LobbyTutorialState.INTRO_QUEST_1:
                    ShowLobbyTutorial(LobbyTutorialState.INTRO_QUEST_2);
                    break;
                case LobbyTutorialState.INTRO_QUEST_2:
                    ShowLobbyTutorial(LobbyTutorialState.CLOSE_QUEST_POPUP);
                    break;
                case LobbyTutorialState.CLOSE_QUEST_POPUP:
                    MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP, true);
                    break;
                case LobbyTutorialState.INTRO_BUY_SKIN_QUEST:
                    MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_QUEST_SKIN_TOOLTIP, true);
                    break;
            }
        }
#endregion Tutorial
    }
}
