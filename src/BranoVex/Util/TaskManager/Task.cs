/*
 * Base type for scheduled tasks. It holds the delay in milliseconds and the next due time in
 * ticks, which the manager sets. Tasks compare by due time so that sorting the manager's list puts
 * the earliest task first.
 */
using System;

namespace BranoVex.Util.TaskManager
{
    public abstract class Task : IComparable<Task>
    {
        internal long NextStartTime;
        internal readonly long Delay;

        /// <summary>
        /// Anyone can set this, but only the task manager can read it. A cancelled task is dropped
        /// on the next Update without running.
        /// </summary>
        public bool IsCancelled { internal get; set; }

        public abstract bool InvokeTask();

        internal Task(long delay)
        {
            Delay = delay;
        }


        public void Cancel()
        {
            IsCancelled = true;
        }

        public int CompareTo(Task otherTask)
        {
            // Any task sorts after null.
            if (otherTask == null)
                return 1;

            int ret = 0;
            // For example, due times 500 and 900 compare as -1, so the 500 task sorts first. Equal
            // times give 0.
            if (NextStartTime > otherTask.NextStartTime)
                ret = 1;
            else if (NextStartTime < otherTask.NextStartTime)
                ret = -1;

            return ret;
        }

    }
}
