/*
 * Lets the player pick joystick or tap-to-move control. Each button forwards its click through a
 * matching event, and the texts are filled from localization keys on Awake. SetActive shows or
 * hides the panel through its canvas group.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EatMe.Tutorial;

namespace EatMe.Tutorial
{
	public class ChooseControlView : MonoBehaviour 
	{
		public Button joystickBtn;
		public Button tap2moveBtn;
		public Text headerText;
		public Text bottomText;
		public Text recommenedText;
		public Text joystickText;
		public Text tap2moveText;
        public CanvasGroup canvasGroup;

        public event Action OnJoystickClickedEvent;
        public event Action OnTapToMoveClickedEvent;

        void Awake()
        {
            joystickBtn.onClick.AddListener(OnJoystickClicked);
            tap2moveBtn.onClick.AddListener(OnTapToMoveClicked);

			// Texts are set only here, once per instance, from these localization keys.
			headerText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Tutorial_Control_Head");
			bottomText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Tutorial_Control_Footer");
			recommenedText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Tutorial_Recommended");
			joystickText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Tutorial_Control_Joystick");
			tap2moveText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("Tutorial_Control_Tap");
        }

		void OnJoystickClicked()
        {
            // Subscribers are optional; a click with no subscriber is ignored.
            if (OnJoystickClickedEvent != null)
                OnJoystickClickedEvent();
        }

        void OnTapToMoveClicked()
        {
            if (OnTapToMoveClickedEvent != null)
                OnTapToMoveClickedEvent();
        }

        /// <summary>
        /// Hides by alpha instead of deactivating the GameObject, so the object and its
        /// Awake-registered listeners stay in place; false also stops the panel from catching
        /// raycasts and input.
        /// </summary>
        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.blocksRaycasts = flag;
            canvasGroup.interactable = flag;
        }
	}
}
