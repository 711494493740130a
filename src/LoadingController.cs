/*
 * Drives the loading screen's progress bar in two phases, each lasting about one second.
 * StartLoading runs 0 to 50, and LoadCompleted runs from the current value to 100. The end of the
 * second phase hides the view and raises OnLoadingFinishedEvent. Hint lines rotate on a timer
 * until LoadCompleted cancels them. OnInitialized must have found the LoadingView before any other
 * call.
 */
using System;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using EatMe.Config;
using EatMe.Popup;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.GameData;

public class LoadingController : Singleton<LoadingController>
{
    public event Action OnLoadingFinishedEvent;

    protected LoadingView           loadingView;
    protected RepeatableTask        updateTimerTask;
    protected float                 timer;
    protected bool                  isLoadingCompleted;
    protected float                 fromValue;
    protected float                 toValue;
    protected float                 currentValue;
    protected bool                  isLoadingOnProgress;

    public bool                     isLoading
    {
        get
        {
            return isLoadingOnProgress;
        }
    }

    protected override void OnInitialized()
    {
        loadingView = UnityEngine.Object.FindObjectOfType<LoadingView>();

        loadingView.OnHintTextUpdateRequestEvent += UpdateHint;
        // The controller counts as loading from initialization, before StartLoading is ever
        // called.
        isLoadingOnProgress = true;
    }

    public void StartLoading()
    {
        isLoadingOnProgress = true;
        isLoadingCompleted = false;
        loadingView.ShowLoading(true);

        StartLoad(0, 50);
        UpdateHint();
    }

    protected void StartLoad(float fromPercent, float toPercent)
    {
        if (updateTimerTask != null)
        {
            // Any running ticker is cancelled first, so only one task moves the bar.
            updateTimerTask.Cancel();
        }

        currentValue = fromPercent;
        fromValue = fromPercent;
        toValue = toPercent;
        timer = 0.0f;
        updateTimerTask = UnityTaskManager.Instance.AddRepetableTask(UpdateTimer, 0, true);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UpdateTime();
        }
    }

    public void LoadCompleted()
    {
        isLoadingCompleted = true;
        // The second phase starts from the current value, so the bar never jumps back. If the bar
        // is at 30, it runs from 30 to 100.
        StartLoad(currentValue, 100);

        if (hintTask != null)
        {
            hintTask.Cancel();
        }
    }

    protected bool UpdateTimer()
    {
        timer += Time.deltaTime;
        // The elapsed seconds serve as the lerp factor, which Mathf.Lerp clamps at 1; half a
        // second into the 0-to-50 phase gives 25.
        currentValue = Mathf.Lerp(fromValue, toValue, timer);
        loadingView.UpdatePercentageBar(currentValue);

        // Only the completion phase finishes loading; the first phase ends at its target without
        // raising the event.
        if (timer >= 1.0f && isLoadingCompleted)
        {
            isLoadingOnProgress = false;
            updateTimerTask = null;

            loadingView.ShowLoading(false);

            if (OnLoadingFinishedEvent != null)
                OnLoadingFinishedEvent();
        }

        // The return value reports whether the one-second phase is still running.
        return timer < 1.0f;
    }

    private SingleTask hintTask;

    private void UpdateHint()
    {
        loadingView.UpdateHintText(MonoSingleton<TagLineService>.Instance.GetRandomHintLine());

        // The pending hint is cancelled before a new one is scheduled, so only one is ever queued.
        // Because this method reschedules itself, hints keep cycling until LoadCompleted cancels
        // the pending task.
        if (hintTask != null) {
            hintTask.Cancel();
        }

        hintTask = UnityTaskManager.Instance.AddTask(UpdateHint, 5000);
    }

    private void UpdateTime() {
        loadingView.UpdatePercentageBar(50f);
    }
}
