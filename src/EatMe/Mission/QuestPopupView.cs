/*
 * Drives a quest popup with three tabs: all quests, fish-specific quests, and daily/weekly tasks
 * shown by a nested task view. DisplayQuestPopup receives the mission list, sorts it, chooses the
 * starting tab and fills a pool of recycled quest item views through ShowQuests. Item and tab
 * clicks are forwarded as events to whatever presenter subscribes. A claimed item leaves the pool
 * while its removal animation plays and rejoins at the end afterwards. A repeating scale tween
 * pulses a check mark while any fish quest can be claimed.
 */
using BranoVex.Util;
using EatMe.Scripts.Util;
using System;
using Calleza.Enums;
using System.Collections.Generic;
using System.Linq;
using EatMe.Tutorial;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;
using EatMe.UI.Bubble;

namespace EatMe.Mission
{
    public class QuestPopupView : MonoBehaviour, IQuestPopupView, IGetLobbyTutorialAction, IView
    {
        public Button closeButton, screenButton;
        public Text titleText;
        public QuestItemView questItemPrefab;
        public GameObject grid;
        public ToggleButton allQuestBtn, fishQuestBtn, tasksBtn;
        public MissionPopupView TasksView;
        public BubbleMsgViewData closePopupBubbleData;
        public GameObject checkImage;

        /// <summary>
        /// Active pool entries after the last ShowQuests; stays null until quests are first shown.
        /// </summary>
        private List<QuestItemView> showingQuestItems;
        /// <summary>
        /// Sorted copy of the last DisplayQuestPopup input, filtered again on each tab switch.
        /// </summary>
        private List<Mission> missions;
        private bool showFishQuestsOnly;

        public event Action<int> OnRequestClaimQuestEvent;
        public event Action<int, DailyTaskPeriod> OnRequestClaimTaskAndClose;
        public event Action OnRequestCloseEvent;
        public event Action OnRequestUpdateMissionsEvent;
        public event Action<LobbyTutorialAction> OnRequestShowTooltipEvent;

        private enum ButtonState
        {
            AllQuest, FishQuest, Tasks
        }

        private ButtonState currentTab;
        private bool isFishQuestClaimable;
        private bool zoomIn;
        /// <summary>
        /// Remembers that the fish tab was open, so the next DisplayQuestPopup stays on it; closing
        /// the popup or choosing another tab clears it.
        /// </summary>
        private bool isFishTab = false;


        /// <summary>
        /// Pool of item views in display order; index i in ShowQuests maps to entry i.
        /// </summary>
        private List<QuestItemView> questItemList = new List<QuestItemView>();

        private void Awake()
        {
            questItemList = new List<QuestItemView>();
            closeButton.onClick.AddListener(OnRequestClose);
            screenButton.onClick.AddListener(OnRequestClose);
            allQuestBtn.OnClickedEvent += OnRequestShowAllQuests;
            fishQuestBtn.OnClickedEvent += OnRequestShowFishQuest;
            tasksBtn.OnClickedEvent += OnRequestShowTasks;
            // Task claims are re-raised as this view's own event, so listeners only subscribe
            // here.
            TasksView.OnRequestClaimAndClose += (int id, DailyTaskPeriod type) =>
            {
                if (OnRequestClaimTaskAndClose != null) OnRequestClaimTaskAndClose(id, type);
            };
            titleText.text = LanguageManager.Instance.GetTextValue("quest_title");
            allQuestBtn.text = LanguageManager.Instance.GetTextValue("quest_all_quests");
            fishQuestBtn.text = LanguageManager.Instance.GetTextValue("quest_fish_quests");
            UpdateToggleButtons();
        }

        /// <summary>
        /// Exactly one toggle is active, and the task view and quest grid are shown in turn, never
        /// both.
        /// </summary>
        private void UpdateToggleButtons()
        {
            allQuestBtn.IsActive = currentTab == ButtonState.AllQuest;
            fishQuestBtn.IsActive = currentTab == ButtonState.FishQuest;
            tasksBtn.IsActive = currentTab == ButtonState.Tasks;
            TasksView.gameObject.SetActive(currentTab == ButtonState.Tasks);
            grid.SetActive(currentTab != ButtonState.Tasks);
        }

        private void OnRequestShowAllQuests()
        {
            currentTab = ButtonState.AllQuest;
            showFishQuestsOnly = false;
            isFishTab = false;
            // OrderByDescending is a stable sort, so the order set in DisplayQuestPopup holds
            // among completed and among uncompleted quests.
            ShowQuests(missions.Where((quest) => !quest.IsFishSpecific).OrderByDescending((quest)=> (quest.Completed)?1:0).ToArray());
            UpdateToggleButtons();
        }

        private void OnRequestShowFishQuest()
        {
            currentTab = ButtonState.FishQuest;
            showFishQuestsOnly = true;
            isFishTab = true;
            ShowQuests(missions.Where((quest) => quest.IsFishSpecific).OrderByDescending((quest) => (quest.Completed) ? 1 : 0).ToArray());
            UpdateToggleButtons();
        }


        private void OnRequestShowTasks()
        {
            currentTab = ButtonState.Tasks;
            showFishQuestsOnly = false;
            isFishTab = false;
            UpdateToggleButtons();
        }

        private void OnRequestClose()
        {
            isFishTab = false;
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
                questItemList.ForEach(item => item.UnloadAssets());
                showingQuestItems.ForEach(item => item.UnloadAssets());
            }
        }

        /// <summary>
        /// Takes the claimed view out of the pool at once so the next ShowQuests cannot reuse it
        /// while its removal animation runs; OnRequestUpdateMissions adds it back.
        /// </summary>
        private void OnRquestClaimQuest(int taskId)
        {
            QuestItemView foundQuest = questItemList.FirstOrDefault(q => q.TaskId == taskId);
            questItemList.Remove(foundQuest);
            if (OnRequestClaimQuestEvent != null)
            {
                OnRequestClaimQuestEvent(taskId);
            }
        }

        private void OnRequestShowTooltip(LobbyTutorialAction action)
        {
            if (OnRequestShowTooltipEvent != null)
            {
                OnRequestShowTooltipEvent(action);
            }
        }

        /// <summary>
        /// Runs when a claimed item's removal animation ends; appending puts the recycled view
        /// last, where the next ShowQuests reuses or hides it.
        /// </summary>
        private void OnRequestUpdateMissions(QuestItemView removedItem)
        {
            questItemList.Add(removedItem);
        }
        private QuestItemView GetQuestItemView(int i)
        {
            // Only i equal to the pool size reaches CreateQuestItemView in ShowQuests, so the new
            // view is appended at that same index.
            return i < questItemList.Count ? questItemList[i] : CreateQuestItemView();
        }
        /// <summary>
        /// Wires each new view's claim, award-info and removal-complete events back into this popup
        /// before storing it, inserting at i when given and appending otherwise.
        /// </summary>
        private QuestItemView CreateQuestItemView(int i = -1)
        {
            QuestItemView itemView = grid.InstantiatePrefabInChildren(questItemPrefab);
            itemView.OnClaimClickedEvent += OnRquestClaimQuest;
            itemView.OnAwardInfoClickedEvent += OnRequestShowTooltip;
            itemView.OnRemoveAnimationCompleteEvent += OnRequestUpdateMissions;
            if (i >= 0) questItemList.Insert(i, itemView);
            else questItemList.Add(itemView);
            return itemView;
        }

        public void StartNewQuestAnimation()
        {
            if(showingQuestItems != null)
            {
                showingQuestItems.ForEach(item => item.StartNewAnimation());
            }
        }

        public void DisplayQuestPopup(Mission[] quests)
        {

            missions = quests.ToList();

            // Orders completed quests first, then tutorial quests, then new ones. Swapping a and b
            // in each comparison makes the order descending: with a completed and b not,
            // false.CompareTo(true) is -1, so a sorts first.
            missions.Sort((a, b) =>
            {
                for (int i = 0; i < 3; i++)
                {
                    int compareResult = 0;
                    switch (i)
                    {
                        case 0:
                            compareResult = b.Completed.CompareTo(a.Completed);
                            break;
                        case 1:
                            compareResult = b.IsTutorialQuest.CompareTo(a.IsTutorialQuest);
                            break;
                        case 2:
                            compareResult = b.IsNew.CompareTo(a.IsNew);
                            break;
                    }
                    if (compareResult != 0)
                        return compareResult;
                }
                return 0;
            });

            // True when at least one quest is completed and every completed quest is
            // fish-specific; for example one completed fish quest beside an uncompleted general
            // quest gives true.
            bool isOnlyFish = missions.Where((a => a.Completed)).All(a => a.IsFishSpecific) && missions.Any(a => a.Completed);
            // True when every mission is fish-specific, which also holds for an empty list.
            bool isOnlyFishWithoutClaimable = missions.TrueForAll(a => a.IsFishSpecific);

            showFishQuestsOnly = isOnlyFish || isOnlyFishWithoutClaimable;
            isFishQuestClaimable = missions.Any(a => a.Completed && a.IsFishSpecific);
            UpdateShowFishClaimableCheck();

            Debug.LogFormat("isJustHaveFishQuestClaimable : {0} isJustHaveFishQuest : {1}", isOnlyFish,
                isOnlyFishWithoutClaimable);
            // An open fish tab wins over the computed flags, so a refresh does not move the player
            // off it.
            if (showFishQuestsOnly || isFishTab)
            {
                OnRequestShowFishQuest();
            }
            else
            {
                OnRequestShowAllQuests();
            }
        }

        public void ShowMissionsInfo(Mission dailyMission, Mission weeklyMission, bool canClaimReward)
        {
            TasksView.ShowMissionsInfo(dailyMission, weeklyMission, canClaimReward);
            // A claimable task reward switches straight to the tasks tab.
            if (canClaimReward)
            {
                OnRequestShowTasks();
            }
        }

        /// <summary>
        /// Cancels any earlier pulse before deciding whether to start one, so only one repeating
        /// task runs at a time.
        /// </summary>
        protected void UpdateShowFishClaimableCheck()
        {
            checkImage.SetActive(isFishQuestClaimable);
            if (task != null)
            {
                task.Cancel();
            }
            if (isFishQuestClaimable)
            {
                // Schedules ShowCheck every 300 units of the task manager; the flag ShowCheck
                // returns is handed back to the task manager.
                task = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(ShowCheck, 300, false);
            }
        }

        /// <summary>
        /// Reuses pooled views and creates more only when needed. With 3 quests and 5 pooled views,
        /// views 0 to 2 are updated and 3 to 4 hidden; with 5 quests and 3 views, views 3 and 4 are
        /// created.
        /// </summary>
        protected void ShowQuests(Mission[] quests)
        {
            int maxLength = Mathf.Max(quests.Length, questItemList.Count);
            for (int i = 0; i < maxLength; i++)
            {
                QuestItemView questItemView = GetQuestItemView(i);
                bool shouldUpdate = i < quests.Length;
                questItemView.gameObject.SetActive(shouldUpdate);
                if (shouldUpdate)
                {
                    questItemView.UpdateQuestItem(quests[i]);
                }
            }
            // Snapshot of visible items used by StartNewQuestAnimation and on close.
            showingQuestItems = questItemList.Where(item => item.gameObject.activeSelf).ToList();
        }

        /// <summary>
        /// Picks the item a lobby tutorial step points at, searching the pool in order; it returns
        /// null when no item fits or the state is not handled here.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch (state)
            {
                case LobbyTutorialState.INTRO_QUEST:
                case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
                    // Uses the first pooled view, which holds the top quest after sorting.
                    return questItemList[0].GetLobbyTutorialAction(state);
                case LobbyTutorialState.INTRO_QUEST_1:
                    var evoQuest = questItemList.FirstOrDefault(q => q.IsCompleteEvoTutorialQuest);
                    if (evoQuest != null) return evoQuest.GetLobbyTutorialAction(state);
                    break;
                case LobbyTutorialState.INTRO_QUEST_2:
                    var provingQuest1 = questItemList.FirstOrDefault(q => q.IsProvingGrounds1);
                    if (provingQuest1 != null) return provingQuest1.GetLobbyTutorialAction(state);
                    break;
                case LobbyTutorialState.INTRO_BUY_SKIN_QUEST:
                    var buyskinQuest = questItemList.FirstOrDefault(q => q.IsBuySkinQuest);
                    if (buyskinQuest != null) return buyskinQuest.GetLobbyTutorialAction(state);
                    break;
                case LobbyTutorialState.CLOSE_QUEST_POPUP:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, closePopupBubbleData, state, closeButton);
            }
            return null;
        }

        private BranoVex.Util.TaskManager.Task task;

        /// <summary>
        /// Alternates between scaling the check mark up to 1.1 and back to 1 over 0.3 seconds;
        /// zoomIn starts false, so the first call scales to 1.
        /// </summary>
        private bool ShowCheck()
        {
            if (zoomIn)
            {
                iTween.ScaleTo(checkImage, iTween.Hash("scale", Vector3.one * 1.1f, "easetype", iTween.EaseType.easeOutBack, "time", .3f));
                zoomIn = false;
            }
            else
            {
                iTween.ScaleTo(checkImage, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInBack, "time", .3f));
                zoomIn = true;
            }

            return isFishQuestClaimable;
        }

        /// <summary>
        /// Hides MonoBehaviour.StopAllCoroutines; a call through this type stops the movement of
        /// every pooled item instead.
        /// </summary>
        public void StopAllCoroutines()
        {
            questItemList.ForEach(item => item.StopMovement());
        }
    }
}
