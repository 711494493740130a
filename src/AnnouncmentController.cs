/*
 * Base behaviour for a timed on-screen announcement. Awake must run first because it adds the
 * CanvasGroup that SetActive and the alpha hooks write to. ShowAnnouncment calls SetActive(true),
 * and OnActive then restores full alpha, plays the light, tweens the scale up and starts
 * StartAnimation. That coroutine holds for `duration`, fades the underline, raises
 * OnShowAnnouncmentComplete, runs the OnStartBackAnimation hook, fades the whole group and hides
 * it again. ForceStopAnnouncment cuts this short at any point by destroying the tracked tweens,
 * stopping every coroutine and hiding the announcement.
 */
using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public abstract class AnnouncmentController : MonoBehaviour
{
    public abstract AnnouncmentType announcementType { get; }
    public event Action OnShowAnnouncmentComplete;
    public Image Underline;
    public Animator light;

    protected CanvasGroup canvasGroup;
    /// <summary>
    /// Tweens are kept here so ForceStopAnnouncment can destroy them mid-animation; AddTween skips
    /// null and already-listed tweens.
    /// </summary>
    protected List<iTween> tweens = new List<iTween>();
    /// <summary>
    /// The two colours differ only in alpha, so lerping between them fades the underline without
    /// changing its RGB.
    /// </summary>
    protected Color white, hidedWhite;
    public bool isShowing { get; private set; }
    protected virtual float duration
    {
        get { return 1; }
    }
    public virtual void ShowAnnouncment()
    {
        SetActive(true);
    }

    public virtual void SetAnnouncmentValue(object value)
    {
    }

    public virtual void ForceStopAnnouncment()
    {
        foreach (iTween tween in tweens)
        {
            if (tween != null)
                DestroyImmediate(tween);
        }
        tweens.Clear();
        StopAllCoroutines();
        SetActive(false);
    }

    protected virtual void Awake()
    {
        this.canvasGroup = gameObject.AddComponent<CanvasGroup>();
        hidedWhite = white = Color.white;
        hidedWhite.a = 0;
        iTween.Init(gameObject);
    }

    protected virtual void OnActive()
    {
        light.enabled = true;
        light.Play("start");
        OnObjectAlphaUpdate(1);
        OnUnderlineAlphaUpdate(1);
        AddTween(iTween.ScaleTo(gameObject, iTween.Hash(
              "scale", Vector3.one,
              "time", 0.25f,
              "easetype", iTween.EaseType.easeOutBack
         )));
        StartCoroutine(StartAnimation());
    }

    protected virtual void OnDisactive()
    {
        light.Stop();
        light.enabled = false;
        OnUnderlineAlphaUpdate(0);
        OnObjectAlphaUpdate(0);
        // Collapsing to zero scale makes the next OnActive tween grow from nothing to full size
        // with an easeOutBack overshoot.
        transform.localScale = Vector3.zero;
    }

    protected virtual void OnUnderlineAlphaUpdate(float alpha)
    {
        Underline.color = Color.Lerp(hidedWhite, white, alpha);
    }

    protected virtual void OnObjectAlphaUpdate(float alpha)
    {
        canvasGroup.alpha = alpha;
    }

    protected IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(duration);
        // The underline fade is started without waiting on it, so it runs alongside the waits
        // below; with duration 1 it fades from 1.0 s to 1.5 s, and the completion event fires at
        // about 1.25 s.
        StartCoroutine(ProgressRatioInTime(OnUnderlineAlphaUpdate, 0.5f, true));
        yield return new WaitForSeconds(0.25f);
        if (OnShowAnnouncmentComplete != null)
            OnShowAnnouncmentComplete();
        // The one-frame wait puts the back animation a frame after the completion event.
        yield return null;
        OnStartBackAnimation();
        yield return new WaitForSeconds(0.25f);
        // The group fade begins about 0.25 s after the event and takes 0.5 s, so with duration 1
        // the announcement hides at roughly 2.0 s.
        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.5f, true));
        SetActive(false);
    }

    protected virtual void OnStartBackAnimation()
    {
    }

    /// <summary>
    /// Calls back once per frame with timer/time, or 1 minus that when reverse is set; the last
    /// call can step past the end, e.g. time 0.5 and timer 0.51 gives -0.02 when reversed, and a
    /// time of 0 makes no calls at all.
    /// </summary>
    protected IEnumerator ProgressRatioInTime(Action<float> callback, float time, bool reverse)
    {
        float timer = 0;

        while(timer < time)
        {
            timer += Time.deltaTime;
            callback((reverse) ? (1- (timer / time)) : (timer / time));
            yield return null;
        }
    }

    protected virtual void AddTween(iTween tween)
    {
        if(tween != null && !tweens.Contains(tween))
            tweens.Add(tween);
    }

    /// <summary>
    /// Packs this controller, its type and the given value into an Announcment record and passes it
    /// to AnnouncmentService.Instance.
    /// </summary>
    protected virtual void CreateAnnouncment(object value = null)
    {
        Announcment data = new Announcment
        {
            announcmentController = this,
            announcmentType = announcementType,
            announcmentValue = value
        };

        AnnouncmentService.Instance.CreateAnnouncment(data);
    }

    /// <summary>
    /// The CanvasGroup state is set before the OnActive or OnDisactive hook runs, so those hooks
    /// see the new visibility.
    /// </summary>
    public virtual void SetActive(bool flag)
    {
        isShowing = flag;
        canvasGroup.alpha = flag ? 1 : 0;
        canvasGroup.blocksRaycasts = flag;
        canvasGroup.interactable = flag;
        if (flag)
            OnActive();
        else
            OnDisactive();
    }
}
