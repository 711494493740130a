/*
 * Serializable data describing how a fish is unlocked: its type, its currency and cost, and
 * whether a platform game-service login is required. platform returns a localized service name for
 * Android or iPhone and a literal name elsewhere. unlockString fills the localized login template
 * with that name only when loginGameCenter is true.
 */
using UnityEngine;
using EatMe.Character;
using SmartLocalization;

[System.Serializable]
public class FishUnlockConfig {

    private const string gamecenter_key = "FishUnlock_GameCenter";

    public FishType fishType;
    public CurrencyType currencyType;
    public int cost = 0;
    public bool loginGameCenter = false;

    public string platform 
    {
        get
        {
            if(Application.platform == RuntimePlatform.Android)
                return LanguageManager.Instance.GetTextValue("GooglePlay");
            if(Application.platform == RuntimePlatform.IPhonePlayer)
                return LanguageManager.Instance.GetTextValue("GameCenter");

            // Other platforms, including the editor, get this literal, which is not localized.
            return "GAME_SERVICE";
        }
    }

    public string unlockString
    {
        get
        {
            // When loginGameCenter is false, this returns an empty string without touching
            // localizationString.
            return loginGameCenter ? string.Format(localizationString, platform) : string.Empty;
        }
    }

    public string localizationString
    {
        get
        {
            // The text is looked up by the gamecenter_key entry whenever loginGameCenter is true.
            return LanguageManager.Instance.GetTextValue(loginGameCenter ? gamecenter_key : string.Empty);
        }
    }
	
}
