/*
 * Exercises UnityTaskManager's one-shot and repeating tasks by pumping engine frames. RunFramesFor
 * runs frames for a fixed span of wall-clock time to show that nothing happens in it.
 * Engine.RunUntil waits for a condition to become true.
 */
using System.Threading;
using BranoVex.Util.TaskManager;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    public class TaskManagerTests
    {
        private static void RunFramesFor(int milliseconds)
        {
            // The deadline is wall-clock time. The 5 ms sleep after each frame lets real time pass
            // so that scheduled delays can expire.
            var end = System.DateTime.Now.AddMilliseconds(milliseconds);
            while (System.DateTime.Now < end)
            {
                Engine.RunFrame();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void SingleTaskRunsOnceAtItsTime()
        {
            var runs = 0;
            // With a delay of 300, the 100 ms of frames below end too early for a run.
            UnityTaskManager.Instance.AddTask(() => runs++, 300);
            RunFramesFor(100);
            Assert.Equal(0, runs);
            Assert.True(Engine.RunUntil(() => runs > 0, 5));
            // Further frames after the first run show the one-shot task does not repeat.
            RunFramesFor(100);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void RepeatableTaskRunsUntilItReturnsFalse()
        {
            var runs = 0;
            // ++runs < 3 returns true after runs 1 and 2 and false after run 3, so the task should
            // stop at exactly 3.
            UnityTaskManager.Instance.AddRepetableTask(() => ++runs < 3, 20);
            Assert.True(Engine.RunUntil(() => runs == 3, 5));
            RunFramesFor(150);
            Assert.Equal(3, runs);
        }

        [Fact]
        public void CancelledTaskRunsNoMore()
        {
            var runs = 0;
            var task = UnityTaskManager.Instance.AddRepetableTask(() => { runs++; return true; }, 20);
            Assert.True(Engine.RunUntil(() => runs >= 1, 5));
            // The count is taken right after Cancel, and it must not grow during the frames that
            // follow.
            task.Cancel();
            var seen = runs;
            RunFramesFor(150);
            Assert.Equal(seen, runs);
        }

        [Fact]
        public void AResumeWithNoPauseBeforeItKeepsQueuedTasksOnTime()
        {
            var runs = 0;
            UnityTaskManager.Instance.AddTask(() => runs++, 100);
            // The engine tells of a resume at start-up, before any pause.
            UnityTaskManager.Instance.gameObject.SendMessage("OnApplicationPause", false);
            Assert.True(Engine.RunUntil(() => runs > 0, 5));
        }

        [Fact]
        public void InstantRunThatReturnsFalseIsNotScheduled()
        {
            var runs = 0;
            // The third argument runs the task once inside the call. Because it returns false,
            // nothing is scheduled, so runs is already 1 and stays 1.
            UnityTaskManager.Instance.AddRepetableTask(() => { runs++; return false; }, 20, true);
            Assert.Equal(1, runs);
            RunFramesFor(150);
            Assert.Equal(1, runs);
        }
    }
}
