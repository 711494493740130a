/*
 * Keeps a UI Text's content in step with the language manager: on Start it caches the Text,
 * subscribes to language changes and shows the current value once. After that, every language
 * change looks up localizedKey again, and OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// The text lookup key; an empty value means language changes leave the text alone.
        /// </summary>
        public string localizedKey;

        protected Text uiText;

        private void Start()
        {
            uiText = GetComponent<Text>();
            var languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage += OnChangeLanguage;
            // Called directly once so the text is right before any language change happens.
            OnChangeLanguage(languageManager);
        }

        private void OnDestroy()
        {
            // HasInstance is checked first, so teardown does not go through Instance when no
            // manager exists.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        public void SetLocalizedKey(string localizedKey)
        {
            this.localizedKey = localizedKey;
            // uiText is assigned in Start, so this must not run before Start. Unlike the
            // language-change handler, it looks up even an empty key.
            uiText.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            if (!string.IsNullOrEmpty(localizedKey))
            {
                uiText.text = languageManager.GetTextValue(localizedKey);
            }
        }
    }
}
