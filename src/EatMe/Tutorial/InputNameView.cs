/*
 * Collects the player's name. Awake localizes the button label and the placeholder, and pressing
 * Enter raises OnRequestSubmitName with the field text. SetActive shows or hides the panel through
 * its CanvasGroup, and SetPlayerName fills the field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace EatMe.Tutorial
{
    public class InputNameView : MonoBehaviour
    {
        public InputField inputField;
        public Button enterBtn;
        public Text enterText;
        public Text placeholderText;

        public CanvasGroup canvasGroup;

        public event Action<string> OnRequestSubmitName;

        void Awake()
        {
            enterBtn.onClick.AddListener(OnEnterClicked);
            enterText.text = LanguageManager.Instance.GetTextValue("Tutorial_Enter");
            placeholderText.text = LanguageManager.Instance.GetTextValue("Tutorial_EnterName");
        }

        void OnEnterClicked()
        {
            // With an empty field or no listener, the press does nothing. Text of only spaces
            // still passes.
            if (string.IsNullOrEmpty(inputField.text) == false && OnRequestSubmitName != null)
            {
                OnRequestSubmitName(inputField.text);
            }
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1f : 0f;
            canvasGroup.blocksRaycasts = flag;
            canvasGroup.interactable = flag;
        }

        public void SetPlayerName(string playerName)
        {
            inputField.text = playerName;
        }
    }
}
