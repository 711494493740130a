// Stand-in for the UniRate rate-us plug-in (headless stand-in): no store page or native prompt
// exists here. It keeps the plug-in's record in PlayerPrefs (first use, uses, last reminder) and
// answers ShouldPromptForRating by the plug-in's default rules: at least 10 uses, 3 days since the
// first use and 1 day since the last reminder. Nothing is ever rated or declined here.
using System;
using System.Globalization;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private const string FIRST_USE_KEY = "UniRate_FirstUseDate";
    private const string USES_KEY = "UniRate_UsesCount";
    private const string LAST_REMINDED_KEY = "UniRate_LastReminded";

    private const int usesUntilPrompt = 10;
    private const float daysUntilPrompt = 3;
    private const float remindPeriod = 1;

    private static UniRate instance;

    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("UniRateManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UniRate>();
            }
            return instance;
        }
    }

    /// <summary>
    /// DateTime.MaxValue until the player has been reminded once.
    /// </summary>
    public DateTime lastReminded
    {
        get { return ReadDate(LAST_REMINDED_KEY, DateTime.MaxValue); }
    }

    private DateTime firstUseDate
    {
        get { return ReadDate(FIRST_USE_KEY, DateTime.Now); }
    }

    private int usesCount
    {
        get { return PlayerPrefs.GetInt(USES_KEY, 0); }
    }

    /// <summary>
    /// Each start of the game is one use.
    /// </summary>
    private void Awake()
    {
        if (!PlayerPrefs.HasKey(FIRST_USE_KEY))
            WriteDate(FIRST_USE_KEY, DateTime.Now);
        PlayerPrefs.SetInt(USES_KEY, usesCount + 1);
        PlayerPrefs.Save();
    }

    public bool ShouldPromptForRating()
    {
        if (usesCount < usesUntilPrompt)
            return false;
        if ((DateTime.Now - firstUseDate).TotalDays < daysUntilPrompt)
            return false;
        var reminded = lastReminded;
        if (reminded != DateTime.MaxValue && (DateTime.Now - reminded).TotalDays < remindPeriod)
            return false;
        return true;
    }

    private static DateTime ReadDate(string key, DateTime missing)
    {
        long ticks;
        if (PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            return new DateTime(ticks);
        return missing;
    }

    private static void WriteDate(string key, DateTime date)
    {
        PlayerPrefs.SetString(key, date.Ticks.ToString(CultureInfo.InvariantCulture));
    }
}
