/*
 * Runs delayed and repeating tasks on Unity's main loop and wraps common coroutine waits. Added
 * tasks get a due time in DateTime ticks and go into a list sorted by due time. Each Update runs
 * the tasks that are due: a true result reschedules a task, while false or cancellation removes
 * it. Application pause stops all task processing, and resuming shifts every due time forward by
 * the paused span. The remaining methods start coroutines on this component that report
 * async-operation progress, wait for a web download, or call back after a frame, the end of a
 * frame or a number of seconds.
 */
using EatMe.Scripts.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BranoVex.Util.TaskManager
{
    public class UnityTaskManager : MonoSingleton<UnityTaskManager>
    {
        private readonly List<Task> activeTasks = new List<Task>();

        /// <summary>
        /// Update checks this flag, so no task runs while the application is paused.
        /// </summary>
        private bool isPaused;

        private DateTime startPausedTime;

        protected override void Awake()
        {
            base.Awake();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            isPaused = pauseStatus;
            if (isPaused)
            {
                // The pause start is recorded so the resume branch can measure how long the pause
                // lasted.
                startPausedTime = DateTime.Now;
            }
            else
            {
				// Adds the paused span to every task. A task due 2 seconds after a 5-second pause
				// began is due 2 seconds after resume. The default-value guard skips the shift
				// when a resume comes with no recorded pause.
				if (startPausedTime != default(DateTime)) activeTasks.ForEach (t => {if(t!=null) t.NextStartTime += (DateTime.Now - startPausedTime).Ticks;});
				// Reset so that a later resume without a pause does not shift the tasks again.
				startPausedTime = default(DateTime);
            }
        }

        /// <summary>
        /// With runInstantly the function runs now and is scheduled only if it returns true;
        /// otherwise the first run comes after the delay. With no delay it runs every frame.
        /// </summary>
        public RepeatableTask AddRepetableTask(Func<bool> taskFunction, long delayInMillis = 0, bool runInstantly = false)
        {
            var task = new RepeatableTask(taskFunction, delayInMillis);
            // The || short-circuits: without runInstantly the function is not called here. With
            // it, the function runs now and a false result means the task is never scheduled,
            // though it is still returned.
            if (!runInstantly || task.InvokeTask())
            {
                AddTask(task);
            }
            return task;
        }

        public SingleTask AddTask(Action taskFunction, long delayInMillis = 0)
        {
            var task = new SingleTask(taskFunction, delayInMillis);
            // With the default zero delay the action is due at once and runs on the next Update.
            AddTask(task);
            return task;
        }

        public LoadingStatus ExecuteAsyncOperation(string operationName, AsyncOperation asyncOperation, Action<AsyncOperation> completeCallback = null)
        {
            // The status is returned at once, and the coroutine updates its Progress every frame.
            var loadingStatus = new LoadingStatus(operationName, null);

            StartCoroutine(CoroutineFinalizeAsyncOperation(asyncOperation, loadingStatus, completeCallback));

            return loadingStatus;
        }

        private IEnumerator CoroutineFinalizeAsyncOperation(AsyncOperation asyncOperation, LoadingStatus loadingStatus, Action<AsyncOperation> completeCallback)
        {
            // The loop is a do-while, so Progress is written at least once and at least one frame
            // passes before the callback, even for an operation that has already finished.
            do
            {
                loadingStatus.Progress = asyncOperation.progress;
                yield return 0;
            } while (!asyncOperation.isDone && asyncOperation.progress != LoadingStatus.COMPLETED_PROGRESS);

            // Forces the final value so observers see completion even if the operation's last
            // reported progress was lower.
            loadingStatus.Progress = LoadingStatus.COMPLETED_PROGRESS;

            if (null != completeCallback)
                completeCallback(asyncOperation);
        }

        public void LoadWWW(string url, Action<WWW> onCompleteCallback)
        {
            StartCoroutine(CoroutineAsyncLoadWWWOperation(url, onCompleteCallback));
        }

        private IEnumerator CoroutineAsyncLoadWWWOperation(string url, Action<WWW> onCompleteCallback)
        {
            WWW www = new WWW(url);

            // Yielding the WWW object resumes the coroutine only once the request has finished.
            yield return www;

            // Called whether or not the request succeeded, so the callback must check the WWW's
            // error itself. A null callback throws here.
            onCompleteCallback(www);
        }

        private void AddTask(Task task)
        {
            lock (activeTasks)
            {
                // One millisecond is 10,000 ticks, so a 1500 ms delay puts the due time 15,000,000
                // ticks from now.
                task.NextStartTime = DateTime.Now.Ticks + (task.Delay * 10000);
                activeTasks.Add(task);
                // Sorting uses Task.CompareTo, so the earliest due task comes first.
                activeTasks.Sort();
            }
        }

        public void StartWaitForNextFrame(Action callback)
        {
            StartCoroutine(CoroutineWaitForNextFrame(callback));
        }

        IEnumerator CoroutineWaitForNextFrame(Action callback)
        {
            // Yielding null resumes on the next frame.
            yield return null;
            callback();
        }

        public void StartWaitForEndOfFrame(Action callback)
        {
            StartCoroutine(CoroutineWaitForEndOfFrame(callback));
        }

        IEnumerator CoroutineWaitForEndOfFrame(Action callback)
        {
            // Resumes after the current frame has finished rendering.
            yield return new WaitForEndOfFrame();
            callback();
        }

        public void StartWaitForSeconds(float sec, Action callback)
        {
            StartCoroutine(CoroutineWaitForSeconds(sec, callback));
        }

        private IEnumerator CoroutineWaitForSeconds(float sec, Action callback)
        {
            // WaitForSeconds counts scaled game time, so Time.timeScale changes the real wait.
            yield return new WaitForSeconds(sec);
            callback();
        }

        private void Update()
        {
            if (!isPaused && activeTasks.Count > 0)
            {
                // Null entries are removed before the loop, so the loop body never sees null.
                activeTasks.RemoveAll(t=>t==null);
                // The loop goes over a copy so tasks can be removed from the list during it. Tasks
                // added by a running task are not in the copy and run on a later frame at the
                // earliest.
                foreach (Task task in activeTasks.ToArray())
                {
                    if (task.IsCancelled)
                    {
                        activeTasks.Remove(task);
                    }
                    else if (DateTime.Now.Ticks > task.NextStartTime)
                    {
                        if (!task.InvokeTask())
                        {
                            activeTasks.Remove(task);
                        }
                        else
                        {
                            // The next run is timed from now rather than from the earlier due
                            // time, so lateness in frames adds to each interval.
                            task.NextStartTime = DateTime.Now.Ticks + (task.Delay * 10000);
                        }
                    }
                }
            }
            // Runs every frame, even while paused, to restore due-time order after rescheduling.
            activeTasks.Sort ();

        }

    }
}
