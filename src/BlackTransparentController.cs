/*
 * Announcement of the BLACK_TRANSPARENT type that bypasses the base show sequence. ShowAnnouncment
 * runs its own ratio coroutine without calling SetActive, so isShowing is not changed, and the
 * light, scale tween and completion event are not triggered. All of the base activation hooks are
 * overridden with empty bodies.
 */
using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;
using System.Collections;
using UnityEngine;

public class BlackTransparentController : AnnouncmentController
{
    public override AnnouncmentType announcementType { get { return AnnouncmentType.BLACK_TRANSPARENT; } }

    protected override void Awake()
    {
        base.Awake();
        SetActive(false);
    }
    protected override void OnActive()
    {
        
    }

    protected override void OnDisactive()
    {
        
    }

    protected override void OnObjectAlphaUpdate(float alpha)
    {
    }

    /// <summary>
    /// Only coroutines are stopped here; the CanvasGroup state and the tween list are left as they
    /// are.
    /// </summary>
    public override void ForceStopAnnouncment()
    {
        StopAllCoroutines();
    }

    public override void ShowAnnouncment() 
    {
        StartCoroutine(StartBlackTransparent());
    }

    protected IEnumerator StartBlackTransparent()
    {
        OnObjectAlphaUpdate(0);
        // The ratio rises 0 to 1 over 0.25 s, then falls 1 to 0 over 0.5 s, and the final call
        // pins it at 0 after any overshoot.
        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.25f, false));
        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.5f, true));
        OnObjectAlphaUpdate(0);
    }
}
