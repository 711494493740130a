/*
 * A popup with a daily row and a weekly row. Awake sets the localized titles and forwards each
 * row's claim click, tagged with its period, as OnRequestClaimAndClose. ShowMissionsInfo hides any
 * row whose mission has negative progress, which is how a claimed task is marked.
 */
using System;
using EatMe.Mission;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;

public class MissionPopupView : MonoBehaviour
{
	public Text PopupTitle;
	public Text DailyTaskTitle;
	public Text WeeklyTaskTitle;
	public QuestItemView DailyQuestView;
	public QuestItemView WeeklyQuestView;

	public event Action<int, DailyTaskPeriod> OnRequestClaimAndClose;

	public event Action OnRequestClose;

	private void Awake()
	{
		GetStringsFromLocalization ();
		// The period tag tells the listener which slot the claimed task belongs to.
		DailyQuestView.OnClaimClickedEvent += (id) => OnClaimClicked(id, DailyTaskPeriod.DAILY);
		WeeklyQuestView.OnClaimClickedEvent += (id) => OnClaimClicked(id, DailyTaskPeriod.WEEKLY);
	}

	private void GetStringsFromLocalization()
	{
		DailyTaskTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_DailyTitle");
		WeeklyTaskTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_WeeklyTitle");
        PopupTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Mission_TaskTitle");
    }

    public void ShowMissionsInfo (Mission dailyMission, Mission weeklyMission, bool canClaimReward)
	{
		// Both missions must be non-null; a claimed task has Progress -1, so its row is hidden.
		bool dailyView = dailyMission.Progress >= 0;
		bool weeklyView = weeklyMission.Progress >= 0;
		DailyQuestView.gameObject.SetActive(dailyView);
		WeeklyQuestView.gameObject.SetActive(weeklyView);

        if (dailyView)
        {
            DailyQuestView.UpdateQuestItem(dailyMission);
        }

        if (weeklyView)
        {
            WeeklyQuestView.UpdateQuestItem(weeklyMission);
        }
    }

	public void OnClaimClicked(int id, DailyTaskPeriod period)
	{
		if (OnRequestClaimAndClose != null)
		{
			OnRequestClaimAndClose(id, period);
		}
	}
}
