/*
 * Shows one localized intro text, looked up with the key IntroType_ followed by its introType
 * value. It starts hidden, and SetActive shows or hides it through its CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace EatMe.Tutorial
{
    public class GameInterfaceIntroView : MonoBehaviour
    {
        private const string INTRO_TEXT_KEY_FORMAT = "IntroType_{0}";

        public CanvasGroup canvasGroup;
        public Text introText;
        public IntroType introType;

        void Awake()
        {
            introText.text = LanguageManager.Instance.GetTextValue(string.Format(INTRO_TEXT_KEY_FORMAT, introType));
            SetActive(false);
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1f : 0f;
            canvasGroup.blocksRaycasts = flag;
            canvasGroup.interactable = flag;
        }
    }
}
