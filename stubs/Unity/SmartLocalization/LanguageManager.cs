// Stand-in for SmartLocalization's LanguageManager (headless stand-in): the strings of a language
// are read from the game's Resources/Localization/<language code>.json, a flat JSON object of
// key -> text (the device language's file if there is one, else "en"); a key that is not there
// (or no file at all) gives the key itself.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GameAnalyticsSDK.Utilities;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string Folder = "Localization/";
        private const string DefaultLanguage = "en";
        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        private LanguageManager()
        {
            var code = DeviceLanguageCode();
            if (code == null || !Load(code))
                Load(DefaultLanguage);
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new LanguageManager();
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The code of the language whose strings are loaded, or null when there are none.</summary>
        internal string LanguageCode { get; private set; }

        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
                return text;
            return key;
        }

        public bool HasKey(string key)
        {
            return key != null && texts.ContainsKey(key);
        }

        /// <summary>Loads the strings of another language and tells the listeners; a language without a file is refused.</summary>
        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("LanguageManager: no strings for language " + languageCode + " in Resources/" + Folder);
                return;
            }
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        private bool Load(string code)
        {
            if (string.IsNullOrEmpty(code))
                return false;
            var asset = Resources.Load<TextAsset>(Folder + code);
            var table = asset == null ? null : GA_MiniJSON.JsonDecode(asset.text) as Hashtable;
            if (table == null)
                return false;
            var loaded = new Dictionary<string, string>();
            foreach (DictionaryEntry e in table)
                loaded[(string)e.Key] = e.Value == null ? null : System.Convert.ToString(e.Value, CultureInfo.InvariantCulture);
            texts = loaded;
            LanguageCode = code;
            return true;
        }

        private static string DeviceLanguageCode()
        {
            var language = Application.systemLanguage;
            switch (language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "zh-CHS";
                case SystemLanguage.ChineseTraditional:
                    return "zh-CHT";
                case SystemLanguage.Unknown:
                    return null;
            }
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
                if (culture.EnglishName == language.ToString())
                    return culture.TwoLetterISOLanguageName;
            return null;
        }
    }
}
