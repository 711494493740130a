/*
 * Shows the localized "timeup" text on wake, and hides or shows the panel through its canvas
 * group's alpha, input and raycast blocking rather than by deactivating the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
	public class GameOverAnimationSubView : MonoBehaviour 
	{
		public CanvasGroup canvasGroup;
        public Text timeupText;

		private void Awake()
		{
			timeupText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("timeup");
		}

        public void SetActive(bool flag) {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }
	}
}
