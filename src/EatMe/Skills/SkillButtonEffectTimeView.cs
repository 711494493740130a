/*
 * Shows how much of a timed skill effect is left, as an image fill that shrinks from 1 to 0 and a
 * whole-second countdown label. StartEffect sets the duration and starts a per-frame coroutine
 * that lowers the shared timer and redraws the view. StopEffect zeroes the timer, stops the
 * countdown and hides the object. The object stays active only while a positive duration is
 * counting down.
 */
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EatMe.Skills
{
    public class SkillButtonEffectTimeView : MonoBehaviour
    {
        public Image fillAmountImage;
        public TextMeshProUGUI timeText;

        private RepeatableTask countDownTask;
        private Coroutine countDownCoroutine;
        private float timeInSec;
        private float timer;
        private float fillAmountValue;

        /// <summary>
        /// True while the countdown still has time left; StopEffect and a finished countdown both
        /// leave the timer at exactly zero, so this turns false.
        /// </summary>
        public bool IsSkillTimerRunning
        {
            get {
                return timer > 0;
            }
        }

        private void Awake()
        {
            StopEffect();
        }

        /// <summary>
        /// A duration of zero or less hides the object and sets the fill to 0 without starting a
        /// countdown. Any earlier countdown is cleared first, so only one runs at a time.
        /// </summary>
        public void StartEffect(float effectTimeInSec)
        {
            var isActive = effectTimeInSec > 0;
            gameObject.SetActive(isActive);
            timeInSec = timer = effectTimeInSec;
            fillAmountValue = isActive ? 1 : 0;
            UpdateView();

            ClearTask();

            if (isActive)
            {
                countDownCoroutine = StartCoroutine(StartCountdown());
            }
        }

        public void StopEffect()
        {
            timer = 0;
            ClearTask();
            gameObject.SetActive(false);
        }

        private void ClearTask()
        {
            if (countDownTask != null)
            {
                countDownTask.Cancel();
                countDownTask = null;
            }
            if (countDownCoroutine != null)
            {
                // This stops every coroutine on this component, not just the countdown.
                StopAllCoroutines();
                countDownCoroutine = null;
            }
        }

        private void UpdateView()
        {
            // The "0" format rounds to the nearest whole second, so 2.6 seconds left shows "3".
            timeText.text = timer.ToString("0");
            fillAmountImage.fillAmount = fillAmountValue;
        }

        private IEnumerator StartCountdown()
        {
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // Clamping at zero makes the last frame show "0" with an empty fill, and the loop
                // then ends.
                timer = Mathf.Max(timer, 0);

                // timeInSec is always positive here, because the coroutine only starts for
                // positive durations. With timeInSec 5 and 2 seconds left, the fill is 0.4.
                fillAmountValue = (timer / timeInSec);
                UpdateView();
                yield return null;
            }
        }

        private bool CountdownUpdate()
        {
            timer -= Time.deltaTime;
            fillAmountValue = (timer / timeInSec);
            UpdateView();
            return timer > 0;
        }

    }
}
