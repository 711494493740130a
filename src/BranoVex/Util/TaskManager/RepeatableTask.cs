/*
 * A scheduled task that runs a bool function and counts its calls. A true result asks the manager
 * to run it again after the delay, and false ends it.
 */
using System;

namespace BranoVex.Util.TaskManager
{
    public class RepeatableTask : Task
    {
        internal readonly Func<bool> Task;
        internal long InvokeCount;

        public RepeatableTask(Func<bool> task, long delay)
            : base(delay)
        {
            this.Task = task;
        }

        public override bool InvokeTask()
        {
            // Counted before the call, so a run that throws still counts, as does the immediate
            // run from runInstantly.
            InvokeCount += 1;
            return this.Task();
        }
    }
}
