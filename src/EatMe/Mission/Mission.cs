/*
 * Holds one server-sent task or quest: its fixed id, period, type, reward and localized texts,
 * plus mutable progress and flags. Progress doubles as the claim marker, because the value -1
 * means claimed, so Completed and HasClaimed both read the same field. The tutorial and buy-skin
 * flags come purely from fixed task ids. UpdateMission copies fresh progress from a newer instance
 * into this one, so references held elsewhere see the change while IsShownQuestComplete is kept.
 */
using Calleza.Packets;
using Calleza.Enums;
using System;

namespace EatMe.Mission
{
    public class Mission
    {
        /// <summary>
        /// Sentinel written into Progress by MarkComplete; with a positive MaxProgress it also
        /// makes Completed false.
        /// </summary>
        private const sbyte CLAIMED_PROGRESS_VALUE = -1;
        /// <summary>
        /// A FishId of -1 means the task is not tied to one fish.
        /// </summary>
        private const sbyte IS_NOT_FISH_SPECIFIC_MISSION = -1;
        private const int TUTORIAL_QUEST_ID_3 = 322;
        private const int TUTORIAL_QUEST_ID_2 = 501;
        private const int TUTORIAL_QUEST_ID_1 = 502;

        private const int BUY_SKIN_QUEST = 320;
        public readonly int TaskId;
        public readonly DailyTaskPeriod Period;
        public readonly DailyTaskType Type;
        public readonly FishBowlTemplate Reward;
        public readonly string TaskName;
        public readonly sbyte FishId;
        public readonly string TaskDescription;
        public readonly string ToolTipText;

        public Mission(SM_DAILY_TASK_INFO taskInfo, string taskName, string taskDescription, string toolTipText, bool isNew)
        {
            TaskId = taskInfo.taskId;
            Period = taskInfo.period;
            Type = taskInfo.type;
            Reward = taskInfo.reward;
            TaskName = taskName;
            TaskDescription = taskDescription;
            ToolTipText = toolTipText;
            Progress = taskInfo.progress;
            MaxProgress = taskInfo.maxProgress;
            FishId = taskInfo.fishId;
            // Relies on Progress and MaxProgress already being set above; a mission that is
            // already complete when it arrives is never flagged new.
            IsNew = isNew && !Completed;
        }

        public int Progress
        {
            get;
            private set;
        }

        public int MaxProgress
        {
            get;
            private set;
        }

        public bool Completed
        {
            get { return Progress >= MaxProgress; }
        }

        public bool IsFishSpecific
        {
            get { return FishId != IS_NOT_FISH_SPECIFIC_MISSION; }
        }

        public bool HasClaimed
        {
            get { return Progress == CLAIMED_PROGRESS_VALUE; }
        }

        public bool IsNew
        {
            get;
            private set;
        }

        public bool IsTutorialQuest
        {
            get { return IsCompleteEvoTutorialQuest || IsProvingGrounds1 || IsProvingGrounds2 || IsBuySkinQuest; }
        }

        public bool IsCompleteEvoTutorialQuest
        {
            get { return TaskId == TUTORIAL_QUEST_ID_1; }
        }

        public bool IsProvingGrounds1
        {
            get { return TaskId == TUTORIAL_QUEST_ID_2; }
        }

        public bool IsProvingGrounds2
        {
            get { return TaskId == TUTORIAL_QUEST_ID_3; }
        }

        public bool IsBuySkinQuest
        {
            get { return TaskId == BUY_SKIN_QUEST; }
        }

        public bool IsShownQuestComplete
        {
            get;
            private set;
        }

        public bool IsQuestMission
        {
            // Period NONE marks a one-off quest, as opposed to the daily and weekly slots.
            get { return Period == DailyTaskPeriod.NONE; }
        }

       

        /// <summary>
        /// Only progress, maximum and the new flag are taken; the readonly fields and
        /// IsShownQuestComplete of this instance stay as they are.
        /// </summary>
        public void UpdateMission(Mission mission)
        {
            Progress = mission.Progress;
            MaxProgress = mission.MaxProgress;
            IsNew = mission.IsNew;
        }

        internal void MarkComplete()
        {
            Progress = CLAIMED_PROGRESS_VALUE;
        }

        public void UnmarkNew()
        {
            IsNew = false;
        }

        public void MarkShownQuestCompletePopup()
        {
            IsShownQuestComplete = true;
        }
    }
}
