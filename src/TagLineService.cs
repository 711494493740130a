/*
 * Loads up to 15 localized hint lines, keys "hintLine_1" through "hintLine_15", once at Awake.
 * Missing keys and empty values are skipped with a log. GetRandomHintLine then returns a random
 * line and avoids repeating the previous pick when more than one line exists. The list is filled
 * only in Awake, so it keeps the text read at that point.
 */
using System;
using System.Collections.Generic;
using EatMe.UI.Lobby;
using BranoVex.Util;
using BranoVex.Network;
using BranoVex.InAppPurchase;
using SmartLocalization;
using UnityEngine;
using Calleza.Enums;
using Calleza.Packets;
using System.Linq;
using EatMe.GameData;
using EatMe.Scripts.Util;

public class TagLineService : MonoSingleton<TagLineService>
{
    public bool LogEnabled;
    private int lastShown = -1;
    private List<string> hintLines = new List<string>();
    private string hintLineKey = "hintLine_{0}";
    private int hintLineCounts = 15;

    /// <summary>
    /// Scratch field that the load loop overwrites with each key in turn.
    /// </summary>
    private string key = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        LoadFromLocalization();
    }

    private void LoadFromLocalization()
    {
        for (int index = 1; index <= hintLineCounts; index++)
        {
            key = string.Format(hintLineKey, index);
            if (LanguageManager.Instance.HasKey(key))
            {
                if (!string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(key)))
                    hintLines.Add(LanguageManager.Instance.GetTextValue(key));
                else
                    BranoVex.Util.Debug.Log("#HintText Value for the Key : " + key + " is Null!");
            }
            else
                BranoVex.Util.Debug.Log("#HintText Can't find the localization Key : " + key);
        }
    }

    public string GetRandomHintLine()
    {
        if (hintLines.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, hintLines.Count);
            // Redraws until the index differs from the last one. For example, with 3 lines and
            // last pick 1, a draw of 1 is thrown away. With a single line the loop is skipped and
            // that line is returned every time.
            while (lastShown == index && hintLines.Count > 1)
            {
                index = UnityEngine.Random.Range(0, hintLines.Count);
            }
            lastShown = index;

            BranoVex.Util.Debug.Log("#HintText Random index : " + index);
            return hintLines[index];
        }

        BranoVex.Util.Debug.Log("#HintText No Hint text found, hence returning empty string.");
        // Returns an empty string when no hint line was loaded.
        return string.Empty;
    }
}
