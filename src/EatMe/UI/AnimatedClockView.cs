/*
 * Shows a countdown text and turns a ticker image a quarter turn with a tween each time the given
 * second count changes; calls with an unchanged value do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI
{
	public class AnimatedClockView : MonoBehaviour
	{
		public Image bg;
		public Image ticker;
		public Text clockText;
		public CanvasGroup canvasGroup;

		private int lastTimeInSec;
		private int tickerIndex;

		public void UpdateClockTimer(int timeInSec)
		{
			if (this.lastTimeInSec != timeInSec)
			{
				this.lastTimeInSec = timeInSec;
				this.tickerIndex++;
				this.RotateTicker();
				this.clockText.text = TimeUtil.GetDHMSTimeString(timeInSec);
			}
        }

		private void RotateTicker()
		{
			// The target is -90 degrees times the index taken before wrapping: indexes 1 to 4 give
			// -90 to -360. Wrapping after index 4 returns it to 0, so the next step aims at -90
			// again.
			float z = (this.tickerIndex * -90);

			iTween.RotateTo(this.ticker.gameObject, iTween.Hash(
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutBack,
				"time", 0.25f,
				"z", z
			 ));

			this.tickerIndex %= 4;
		}

		public void SetActive(bool flag)
		{
			this.canvasGroup.alpha = (flag ? 1 : 0);
			this.canvasGroup.interactable = flag;
			this.canvasGroup.blocksRaycasts = flag;
		}
	}
}
