/*
 * Draws a layered fill bar and its label for a value inside a window from a lower "decrease"
 * amount up to a max. The green bar jumps to the target at once; on a rise the yellow bar catches
 * up, on a fall the red bar shrinks down, in a half-second tween that starts after a half-second
 * delay on the task manager. currentAmount is the shown value moving during the tween between
 * beforeAmount and targetAmount. The locked overlay and label depend on reaching the max with the
 * next level locked, and on the max-evolved flag.
 */
using System.Security.Cryptography;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EatMe.UI {
	public class EvolutionProgressBarSubView : MonoBehaviour {

		private const float DELAY_TIME_IN_SEC = 0.5f;
		private const float TWEEN_TIME_IN_SEC = 0.5f;
		/// <summary>
		/// Both numbers are shown with no decimals, for example "3 / 10".
		/// </summary>
		private const string VALUE_TEXT_FORMAT = "{0:0} / {1:0}";

		public Image greenBar;
		public Image yellowBar;
		public Image redBar;
		public Image lockedRedBar;

		public TextMeshProUGUI valueText;
		public Text normalText;

		float timer;
		float timeRatio;
		float beforeAmount;
		float targetAmount;
		float currentAmount;
		float maxAmount;
		float decraseAmount;
		float tweenDirection;
		SingleTask delayTask;
		RepeatableTask tweenTask;

		bool isNextLevelUnlocked;
		string eatToEvolve;
		string unlockToProgress;
		string maxEvolute;
		bool isMaxEvoluted;

		private bool isRedBarVisible {
			// The locked overlay shows only once the shown amount reaches the max while the next
			// level is locked.
			get { return currentAmount >= maxAmount && !isNextLevelUnlocked; }
		}

		private bool isTweenBackward {
			get { return tweenDirection < 0; }
		}

		private bool isEvoluteStarted {
			get { return currentAmount >= decraseAmount; }
		}

		private void Awake() {
			eatToEvolve = LanguageManager.Instance.GetTextValue("eatToEvolve");
			unlockToProgress = LanguageManager.Instance.GetTextValue("unlockToProgress");
			maxEvolute = LanguageManager.Instance.GetTextValue("maxEvolute");
		}

		public void Init(float target,float max, float decrease,bool unlocked) {
			isNextLevelUnlocked = unlocked;
			// All three amounts are set equal so no tween is pending and every bar shows the same
			// fill.
			beforeAmount = targetAmount = currentAmount = target;
			maxAmount = max;
			decraseAmount = decrease;
			isMaxEvoluted = false;
			float ratio = GetRatio(target);
			greenBar.fillAmount = ratio;
			yellowBar.fillAmount = ratio;
			redBar.fillAmount = ratio;
			UpdateRedBarVisible();
			UpdateTexts();
		}

		public void UpdatePrgressBarToMaxEvoluted() {
			isMaxEvoluted = true;
		}

		public void UpdateProgressBarRatio(float target,float max, float decrease = 0) {
			maxAmount = max;
			decraseAmount = decrease;
            // Unity's Mathf.Sign returns 1 for zero, so an unchanged target counts as a forward
            // tween.
            tweenDirection = Mathf.Sign(target-currentAmount);
			float ratio = GetRatio(target);
			greenBar.fillAmount = Mathf.Clamp01(ratio);
            // The red bar keeps the old value; on a fall the yellow bar jumps to the target and
            // the red bar shrinks during the tween, on a rise the yellow bar keeps the old value
            // and grows.
            redBar.fillAmount = GetRatio(currentAmount);
            yellowBar.fillAmount = isTweenBackward ? Mathf.Clamp01(ratio) : GetRatio(currentAmount);
			// The tween restarts from the value shown now, so a new target mid-tween continues
			// from where the bar is.
			beforeAmount = currentAmount;
			targetAmount = target;
			UpdateTexts();
			UpdateRedBarVisible();
			// At or above a full ratio, a delay or tween already scheduled is kept instead of
			// being restarted.
			if(tweenDirection != 0 && (ratio < 1 || (delayTask == null && tweenTask == null))) {
				DelayUpdateProgressBar(DELAY_TIME_IN_SEC);
			}
		}

		protected float GetRatio(float current) {
			// Example: current 7, decrease 5, max 10 gives 0.4; the result is not clamped here.
			return (current - decraseAmount) / (maxAmount - decraseAmount);
		}

		protected void DelayUpdateProgressBar(float delayInSec) {
			// Any pending delay and running tween are cancelled first so only one tween drives the
			// bars.
			if(delayTask != null) {
				delayTask.Cancel();
				delayTask = null;
			}
			if(tweenTask != null) {
				tweenTask.Cancel();
				tweenTask = null;
			}
			// The delay is passed in milliseconds, so 0.5 s becomes 500.
			delayTask = MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddTask(StartTweenProgressBar, (long)(delayInSec * 1000));
		}

		protected void StartTweenProgressBar() {
			delayTask = null;
			timeRatio = timer = 0;
			// The repeatable task calls ProgressBarUpdate each time; its return value reports
			// whether the tween is still running.
			tweenTask	= MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(ProgressBarUpdate, 0, false);
		}

		protected bool ProgressBarUpdate() {
			timer += Time.deltaTime;
			timeRatio = timer / TWEEN_TIME_IN_SEC;
			// Mathf.Lerp clamps timeRatio to 0..1, so the last step lands exactly on the target.
			currentAmount = Mathf.Lerp(beforeAmount,targetAmount,timeRatio);
			float ratio = GetRatio(currentAmount);
			if (isTweenBackward) {
				redBar.fillAmount = ratio;
			} else {
				yellowBar.fillAmount = ratio;
			}
			UpdateTexts();
			UpdateRedBarVisible();
			var isStillTweening  = timer < TWEEN_TIME_IN_SEC;
			if(!isStillTweening) tweenTask = null;
			return isStillTweening;
		}

		protected void UpdateRedBarVisible() {
			lockedRedBar.gameObject.SetActive(isRedBarVisible);
		}

		protected void UpdateTexts() {
			// The plain label shows at a zero ratio after the lower bound is reached, when locked,
			// or when fully evolved; the value label shows only strictly between the bounds
			// otherwise.
			normalText.gameObject.SetActive((isEvoluteStarted && GetRatio(currentAmount) == 0) || isRedBarVisible || isMaxEvoluted);
			valueText.gameObject.SetActive(isEvoluteStarted && GetRatio(currentAmount) > 0 && currentAmount < maxAmount && !isRedBarVisible && !isMaxEvoluted);
			valueText.text = string.Format(VALUE_TEXT_FORMAT,currentAmount,maxAmount);
			normalText.text = isMaxEvoluted ? maxEvolute : isRedBarVisible ? unlockToProgress : eatToEvolve;
		}
	}

}
