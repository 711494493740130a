/*
 * Builds the client's view of daily and weekly tasks and one-off quests from server packets,
 * remembers which ones the player has seen, and tells the UI through two events.
 * OnReceivedTaskInfo turns each task packet into a Mission. Quests (period NONE) go into quests
 * keyed by id, periodic tasks into missionPeriodLists keyed by period, and allMissions indexes
 * both by id for reward replies. A successful reward reply removes a quest but only marks a
 * periodic task claimed. Entering the lobby may open the quest popup and shows completion popups.
 * Seen state is kept as a comma-separated id list for quests and as the last seen task id per
 * period.
 */
using System.Collections.Generic;
using System.Linq;
using EatMe.GameState;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Analytics;
using UnityEngine;
using System;
using EatMe.Tutorial;
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Util;

namespace EatMe.Mission
{
    public class MissionService : Singleton<MissionService>
    {
		/// <summary>
		/// These two flags stop the lobby from reopening the popup for the same completed daily or
		/// weekly task more than once per session.
		/// </summary>
		private bool isDailyTaskShown;
		private bool isWeeklyTaskShown;
		private bool isGameLoaded;
		/// <summary>
		/// Loaded from player prefs at init and only ever grows; it decides whether a quest counts
		/// as new.
		/// </summary>
		private HashSet<int> seenQuests = new HashSet<int>();
		private string MISSION_NAME_FORMAT = "MissionName_{0}";
		private string MISSION_DESEC_FORMAT = "MissionDescription_{0}";
        private string MISSION_TOOLTIP_FORMAT = "MissionToolTip_{0}";

		/// <summary>
		/// One task per period; a new task packet for a period replaces the previous instance.
		/// </summary>
		private readonly Dictionary<DailyTaskPeriod, Mission> missionPeriodLists = new Dictionary<DailyTaskPeriod, Mission>();
		private readonly Dictionary<int, Mission> quests = new Dictionary<int, Mission>();
		private readonly Dictionary<int, Mission> allMissions = new Dictionary<int, Mission>();

        private string MISSION_DAILY_SEENID = "Mission_Daily_seenID";
        private string MISSION_WEEKLY_SEENID = "Mission_Weekly_seenID";

        #region API
        public bool IsAllTaskCompleted
        {
            get
            {
                // Counts only periodic tasks, so this is also true when no daily or weekly task
                // has arrived yet.
                var incompleteCount = missionPeriodLists.Values.Count(m => !m.HasClaimed);
                return incompleteCount == 0;
            }
        }
        public Dictionary<DailyTaskPeriod, Mission> MissionPeriod
        {
            get { return missionPeriodLists; }
        }

        public event Action OnQuestStatesUpdated;
		public event Action OnDailyTaskUpdated;

		protected override void OnInitialized()
		{
			base.OnInitialized();
			GameStateService.Instance.OnGameStateUpdated += this.OnJoinedLobby;
			Server.INSTANCE.RegisterPacketListeners(this);
			this.LoadSeenQuests();
			// Claims made from the quest popup are always sent with period NONE.
			QuestPopupController.Instance.OnRequestClaimQuest += (int questId) => ClaimDailyTaskReward(questId, DailyTaskPeriod.NONE);
			QuestPopupController.Instance.OnClosedEvent += UpdateSeenQuests;
			QuestPopupController.Instance.OnClosedEvent += UpdateSeenDailyTask;
		}

		void UpdateSeenDailyTask()
		{
			// A period whose task has not arrived yet is skipped. Seen state for periodic tasks is
			// the last seen task id, so a new task id rotated in by the server shows as new again.
			Mission task;
			if (MissionPeriod.TryGetValue(DailyTaskPeriod.DAILY, out task))
			{
				task.UnmarkNew();
				PlayerPrefs.SetInt(MISSION_DAILY_SEENID, task.TaskId);
			}
			if (MissionPeriod.TryGetValue(DailyTaskPeriod.WEEKLY, out task))
			{
				task.UnmarkNew();
				PlayerPrefs.SetInt(MISSION_WEEKLY_SEENID, task.TaskId);
			}
		}

		private void OnJoinedLobby(Calleza.Enums.GameState gameState)
		{
			// The ContainsKey guards keep a lobby entry from throwing before a task for that
			// period has arrived.
			bool isDailyComplete = missionPeriodLists.ContainsKey(DailyTaskPeriod.DAILY) && missionPeriodLists[DailyTaskPeriod.DAILY].Completed;
			bool isWeeklyComplete = missionPeriodLists.ContainsKey(DailyTaskPeriod.WEEKLY) && missionPeriodLists[DailyTaskPeriod.WEEKLY].Completed;

			if (gameState == Calleza.Enums.GameState.LOBBY)
			{
                // Auto-opening is suppressed until the lobby tutorial is done, but the broadcasts
                // below still run.
                if (Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted)
                {
                    // Example: the daily task is complete and the weekly one is not, so the daily
                    // flag is set and the popup opens. On the next lobby entry it stays shut
                    // unless the weekly task has since completed.
                    if ((isDailyComplete && !isDailyTaskShown) || (isWeeklyComplete && !isWeeklyTaskShown))
                    {
                        if (isDailyComplete)
                            isDailyTaskShown = true;
                        if (isWeeklyComplete)
                            isWeeklyTaskShown = true;

                        ShowQuestPopup();
                    }
                }

				BoardcastDailyTaskUpdate();
				BroadcastQuestUpdate();
				// Tutorial quests are offered first; see the array overload.
				TryShowQuestCompletePopup(quests.Values.Where(quest => quest.Completed).ToArray());
			}

			// Any state other than OFFLINE counts as loaded, so task packets that arrive later
			// broadcast right away.
			this.isGameLoaded = gameState != Calleza.Enums.GameState.OFFLINE;
		}

		public int GetQuestsCount()
		{
			return this.quests.Count;
		}

        public void ShowQuestPopup()
        {
            UnityEngine.Debug.Log("=== ShowQuestPopup ===");
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.VIEW_QUESTS);
         
            // 퀘스트 UI 노출
            QuestPopupController.Instance.Show();
        }

        
		

		/// <summary>
		/// Determines whether there is a non-claimed buy skin quest
		/// </summary>
		/// <returns><c>true</c> if this instance has buy skin quest; otherwise, <c>false</c>.</returns>
		public bool HasBuySkinQuest()
		{
			return this.quests.Values.Any(q => q.IsBuySkinQuest && q.HasClaimed == false);
		}

		/// <summary>
		/// Determines whether there is a non-claimed tutorial quest
		/// </summary>
		/// <returns><c>true</c> if this instance has tutorial quest; otherwise, <c>false</c>.</returns>
		public bool HasTutorialQuest()
		{
			return this.quests.Values.Any(q => q.IsTutorialQuest && q.HasClaimed == false);
		}

		public bool HasQuestsToClaim()
		{
			return this.quests.Values.Any(q => q.Completed && q.HasClaimed == false);
		}

		public bool HasNewQuests()
		{
			return this.quests.Values.Any(q => !this.seenQuests.Contains(q.TaskId));
		}

		public int GetClaimedQuestCount()
		{
			// Reads the persisted counter bumped on each successful quest claim, not anything held
			// in memory.
			return MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.CLAIM_QUESTS_COUNT);
		}

		public bool IsLobbyQuestTutorialNeeded()
		{
			// Looks up the first proving grounds quest even if it is already claimed, so a claimed
			// one can permanently set the intro-tooltip pref.
			Mission firstTutoQuest = GetTutorialQuest(Tutorial.TutorialQuestType.PROVING_GROUNDS_I, true);

			if (firstTutoQuest != null)
			{
				if (firstTutoQuest.HasClaimed == true)
				{
					MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP, true);
				}

				// Needed only while that quest is unclaimed and the intro tooltip has not been
				// recorded as shown.
				return firstTutoQuest.HasClaimed == false && !ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// QuestItemView의 target Button이 tutorial getAction을 얻어갈 수 있게  HightLight할 Mission을 가지고 온다.
		/// </summary>
		public Mission GetTutorialQuest(TutorialQuestType type = TutorialQuestType.NONE, bool ignoreHasClaimed = false)
		{
			Mission currentTutorialMission = null;

			// Each case returns the first matching quest from the dictionary values, or null if
			// none matches. NONE and any other value also give null. ignoreHasClaimed widens the
			// match to claimed quests.
			switch (type)
			{
				case TutorialQuestType.COMPLETE_EVO:
					currentTutorialMission = this.quests.Values.FirstOrDefault(q => q.IsCompleteEvoTutorialQuest && (q.HasClaimed == false || ignoreHasClaimed == true));
					break;
				case TutorialQuestType.PROVING_GROUNDS_I:
					currentTutorialMission = this.quests.Values.FirstOrDefault(q => q.IsProvingGrounds1 && (q.HasClaimed == false || ignoreHasClaimed == true));
					break;
				case TutorialQuestType.BUY_SKIN:
					currentTutorialMission = this.quests.Values.FirstOrDefault(q => q.IsBuySkinQuest && (q.HasClaimed == false || ignoreHasClaimed == true));
					break;
				case TutorialQuestType.PROVING_GROUNDS_II:
					currentTutorialMission = this.quests.Values.FirstOrDefault(q => q.IsProvingGrounds2 && (q.HasClaimed == false || ignoreHasClaimed == true));
					break;

				default:
					break;
			}

			return currentTutorialMission;
		}

		/// <returns>The quest misions.</returns>
		public Mission[] GetQuestMisions()
		{
			// Claimed quests are left out of the list shown to the player.
			return this.quests.Values.Where(q => !q.HasClaimed).ToArray();
		}
		#endregion

		void LoadSeenQuests()
		{
			string text = MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.SEEN_QUESTS, string.Empty);
			// An empty pref splits into one empty string, which fails to parse and only logs a
			// warning.
			string[] questIds = text.Split(',');
			for (int i = 0; i < questIds.Length; i++)
			{
				string id = questIds[i];
				int questId = 0;
				if (int.TryParse(id, out questId))
				{
					this.seenQuests.Add(questId);
				}
				else
				{
					BranoVex.Util.Debug.LogWarningFormat("==== Failed parse questId : {0} ===",id);
				}
			}
		}

		void UpdateSeenQuests()
		{
			foreach (Mission current in this.quests.Values)
			{
				if (!this.seenQuests.Contains(current.TaskId))
				{
					this.seenQuests.Add(current.TaskId);
                    Singleton<AnalyticsService>.Instance.StartEvent(ClientAnalyticEvent.MISSION.ToString(), current.Period.ToString(), current.TaskName);
					current.UnmarkNew();
                    BranoVex.Util.Debug.Log("====>QUEST UnCheck :: " + current.TaskId);
				}
			}
			this.BroadcastQuestUpdate();
			// Rewrites the whole id set on every close, including ids of quests that were removed
			// after being claimed.
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SEEN_QUESTS, string.Join(",", (from q in this.seenQuests
			                                                              select q.ToString()).ToArray()));
		}

		[PacketListener]
		private void OnReceivedTaskInfo(SM_DAILY_TASK_INFO dailyTaskInfo)
		{
			// The name is keyed by task id, while the description and tooltip are keyed by task
			// type.
			string taskName = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(MISSION_NAME_FORMAT, dailyTaskInfo.taskId));
			string taskDescription = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(this.MISSION_DESEC_FORMAT, dailyTaskInfo.type));
            string toolTipText = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(this.MISSION_TOOLTIP_FORMAT, dailyTaskInfo.type));
            
            if (string.IsNullOrEmpty(taskDescription))
            {
                // The fallback keeps a {0} so the Format call below still inserts the target
                // count.
                taskDescription = "Not supported task type: " + dailyTaskInfo.type + " {0}";
            }

            // Example: the description "Eat {0} fish" with maxProgress 5 becomes "Eat 5 fish"
            // before the plural helper gets 5. For the new flag, quests are new while their id is
            // not in seenQuests. A daily or weekly task is new when its id differs from the stored
            // last-seen id, which PlayerPrefs.GetInt reads as 0 when the key is absent.
            Mission mission = new Mission(dailyTaskInfo, taskName, StringUtil.GetPluralString(string.Format(taskDescription, dailyTaskInfo.maxProgress), (float)dailyTaskInfo.maxProgress), toolTipText,
                dailyTaskInfo.period == DailyTaskPeriod.NONE ? !seenQuests.Contains(dailyTaskInfo.taskId) :       //New quest always check new
                dailyTaskInfo.period == DailyTaskPeriod.DAILY ? dailyTaskInfo.taskId != PlayerPrefs.GetInt(MISSION_DAILY_SEENID) :
                dailyTaskInfo.taskId != PlayerPrefs.GetInt(MISSION_WEEKLY_SEENID));                                   // has never seen before


            // An existing quest is updated in place, so the UI keeps its references and its
            // IsShownQuestComplete flag survives.
            if (dailyTaskInfo.period == DailyTaskPeriod.NONE && quests.ContainsKey(dailyTaskInfo.taskId))
            {
                Mission existingMission = quests[mission.TaskId];
                existingMission.UpdateMission(mission);
                mission = existingMission;
            }

            if (mission.Period == DailyTaskPeriod.NONE)
            {
				quests[mission.TaskId] = mission;
            }
            else
            {
                missionPeriodLists[dailyTaskInfo.period] = mission;
            }
            allMissions[dailyTaskInfo.taskId] = mission;

            // Before the first lobby entry, nothing is broadcast or shown; OnJoinedLobby does that
            // on arrival.
            if(this.isGameLoaded)
            { 
                BroadcastQuestUpdate();
                TryShowQuestCompletePopup(mission);
            }
		}

		[PacketListener]
		private void OnReceiveDialyTaskReward(SM_DAILY_TASK_REWARD rewardInfo)
		{
            
			if (rewardInfo.result == SM.dailyTaskRewardResult.SUCCESS)
			{
				// The reward's task id must already have arrived in a task packet, or this indexer
				// throws.
				Mission mission = this.allMissions[rewardInfo.taskId];

				if (mission.Period == DailyTaskPeriod.NONE)
				{
					// A quest leaves both maps, while a periodic task stays in its slot with
					// Progress set to the claimed marker.
					quests.Remove(mission.TaskId);
					allMissions.Remove(rewardInfo.taskId);

					MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.CLAIM_QUESTS_COUNT, GetClaimedQuestCount() + 1);
				}
				else
				{
					mission.MarkComplete();
				}
                Singleton<AnalyticsService>.Instance.SendProgressionEvent(ClientAnalyticEvent.MISSION, mission.Period.ToString(), mission.TaskName, true);
                BoardcastDailyTaskUpdate();
				BroadcastQuestUpdate();
			}
		}

		public void ClaimDailyTaskReward(int taskId, DailyTaskPeriod period)
		{
			// Only sends the request; local state changes only when a successful
			// SM_DAILY_TASK_REWARD comes back.
			Server.INSTANCE.SendPacket(new CM_CLAIM_DAILY_TASK_REWARD
			{
				taskId = taskId,
				period = period
			});
		}

		private void BroadcastQuestUpdate()
		{
			if (this.OnQuestStatesUpdated != null)
			{
				this.OnQuestStatesUpdated();
			}
		}

		private void BoardcastDailyTaskUpdate()
		{
			if (this.OnDailyTaskUpdated != null)
			{
				this.OnDailyTaskUpdated();
			}
		}

		private void TryShowQuestCompletePopup(Mission mission)
		{
			if (mission != null)
			{
				// Only a quest that is complete, unclaimed and not yet shown as complete gets the
				// popup.
				if (mission.IsQuestMission &&
				mission.Completed &&
				!mission.IsShownQuestComplete &&
				!mission.HasClaimed)
				{
					PopupController<QuestCompletePopupController>.Instance.ShowQuestCompletePopup(mission);
				}
			}
		}
		
		private void TryShowQuestCompletePopup(Mission[] missions)
		{
			var popupMission = missions.ToList();
			// Descending by IsTutorialQuest: true compares above false, so b.CompareTo(a) puts
			// tutorial quests first. List.Sort is not stable, so the order within each group is
			// not kept.
			popupMission.Sort((a, b) => b.IsTutorialQuest.CompareTo(a.IsTutorialQuest));

            foreach (Mission mission in popupMission)
			{
                TryShowQuestCompletePopup(mission);
			}
		}
    }

}
