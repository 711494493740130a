/*
 * A task that runs an action once: it always returns false, so the manager drops it after the
 * first run.
 */
using System;

namespace BranoVex.Util.TaskManager
{
    public class SingleTask : Task
    {
        internal readonly Action Task;

        public SingleTask(Action task, long delay) : base(delay)
        {
            this.Task = task;
        }

        public override bool InvokeTask()
        {
            // A null action is skipped, but the task still reports false and is removed.
            if(Task != null)
                this.Task();

            return false;
        }

    }
}
