using System;
using System.Collections;
using BranoVex.Util;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown before a match starts: the seconds left until the world's start frame, counted
/// from the frame the world is shown at, so every player sees the same count.
/// </summary>
public class GameStartView : MonoBehaviour, IView
{
    public CanvasGroup canvasGroup;
    public Text countdownText;

    public event Action OnCountdownEnd;

    private int gameStartFrame;
    private int remainingSec;
    private Coroutine countdown;

    /// <summary>
    /// True while there are seconds left to count down, as last calculated.
    /// </summary>
    public bool IsCountdownEnabled
    {
        get { return remainingSec > 0; }
    }

    public void SetGameStartFrame(int frame)
    {
        gameStartFrame = frame;
    }

    /// <summary>
    /// Shows the seconds left and counts them down to the start, then raises OnCountdownEnd.
    /// </summary>
    public void CalculateAndShowTime()
    {
        remainingSec = CalculateRemainingSec();
        countdownText.text = remainingSec.ToString();

        if (countdown != null)
        {
            StopCoroutine(countdown);
            countdown = null;
        }
        if (remainingSec > 0 && isActiveAndEnabled)
        {
            countdown = StartCoroutine(Countdown());
        }
    }

    public void SetActive(bool flag)
    {
        canvasGroup.alpha = flag ? 1 : 0;
        canvasGroup.blocksRaycasts = flag;
        canvasGroup.interactable = flag;
    }

    /// <summary>
    /// Rounded up, so the count shows 1 until the start frame itself.
    /// </summary>
    private int CalculateRemainingSec()
    {
        if (GameDataContainer.WorldData == null)
        {
            return 0;
        }

        int framesLeft = gameStartFrame - MonoSingleton<WorldService>.Instance.CurrentRenderFrame;
        return Mathf.Max(0, Mathf.CeilToInt(framesLeft * GameDataContainer.WorldData.FrameDuration / 1000f));
    }

    private IEnumerator Countdown()
    {
        while (remainingSec > 0)
        {
            yield return null;
            remainingSec = CalculateRemainingSec();
            countdownText.text = remainingSec.ToString();
        }

        countdown = null;
        if (OnCountdownEnd != null)
        {
            OnCountdownEnd();
        }
    }
}
