using System;
using System.Collections.Generic;
using BranoVex.Util;

namespace EatMe.Mission
{
    /// <summary>
    /// Announces finished quests one at a time: quests finished while one is on screen wait in
    /// order, and OnQuestCompletePopupClosed is raised once the last one is closed. A quest is
    /// marked as announced when shown, so it does not pop up again on the next lobby visit.
    /// </summary>
    public class QuestCompletePopupController : PopupViewController<QuestCompletePopupController, IQuestCompletePopupView>
    {
        public event Action OnQuestCompletePopupClosed;

        private readonly Queue<Mission> missionsToShow = new Queue<Mission>();
        private Mission showingMission;

        protected override void Awake()
        {
            base.Awake();
            View.OnRequestClosePopupEvent += OnRequestClosePopup;
        }

        public void ShowQuestCompletePopup(Mission mission)
        {
            if (mission == showingMission || missionsToShow.Contains(mission))
            {
                return;
            }

            if (showingMission != null)
            {
                missionsToShow.Enqueue(mission);
                return;
            }

            ShowMission(mission);
        }

        private void ShowMission(Mission mission)
        {
            showingMission = mission;
            mission.MarkShownQuestCompletePopup();
            View.ShowPopup(mission);
            Show();
        }

        private void OnRequestClosePopup()
        {
            if (missionsToShow.Count > 0)
            {
                ShowMission(missionsToShow.Dequeue());
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Hiding drops the quests still waiting; they were never marked as announced, so they
        /// come back on the next lobby visit.
        /// </summary>
        public override void Hide()
        {
            bool wasShowing = showingMission != null;
            showingMission = null;
            missionsToShow.Clear();

            base.Hide();

            if (wasShowing && OnQuestCompletePopupClosed != null)
            {
                OnQuestCompletePopupClosed();
            }
        }
    }
}
