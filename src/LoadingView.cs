/*
 * A full-screen loading overlay with a progress slider, a percentage text and a hint line. The
 * view is kept as the last sibling so it draws above the others. A tap anywhere shrinks the hint,
 * raises OnHintTextUpdateRequestEvent when the shrink completes (LoadingController answers with a
 * new hint), and then scales the hint back up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;
using TMPro;

public class LoadingView : MonoSingleton<LoadingView>
{
    public event Action     OnHintTextUpdateRequestEvent;
    public event Action     OnLoadGameCompleted;

    public TextMeshProUGUI  percentageText;
    public Slider           slider;
    public Text             hintText;
    public Button           fullScreenButton;

    private AsyncOperation  op;

    private void Awake()
    {
        fullScreenButton.onClick.AddListener(OnTapped);
    }

    private void Start()
    {
        transform.SetAsLastSibling();
    }

    public void ShowLoading(bool flag)
    {
        transform.SetAsLastSibling();
        gameObject.SetActive(flag);
    }

    public void UpdatePercentageBar(float percent)
    {
        slider.value = percent;
        // The format "{0:00}" rounds and pads to at least two digits, so 5.4 gives "05%" and 100
        // gives "100%".
        percentageText.text = string.Format("{0:00}%", percent);
    }

    public void UpdateHintText(string text)
    {
        hintText.text = text;
    }

    private void OnTapped()
    {
        // The new hint is requested only from the oncomplete callback, after the 0.2-second shrink
        // has finished.
        iTween.ScaleTo(hintText.gameObject, iTween.Hash("scale", Vector3.one * 0.8f, "time", 0.2f, "oncomplete", (Action)ResetHintText, "easetype", iTween.EaseType.easeInBounce));
    }

    private void ResetHintText()
    {
        if (OnHintTextUpdateRequestEvent != null)
        {
            OnHintTextUpdateRequestEvent();
        }

        iTween.ScaleTo(hintText.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f));
    }

    public void SetLoadingBarActive(bool flag)
    {
        slider.gameObject.SetActive(flag);
        percentageText.gameObject.SetActive(flag);
    }
}
