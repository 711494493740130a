/*
 * Picks singular or plural words in text marked as "(s)singular/plural(/s)", using one count per
 * marked span in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class StringUtil : MonoBehaviour
{
    const string plualStartSeparator = "(s)";
    const string plualEndSeparator = "(/s)";

    public static string GetPluralString(string sourceString, float count)
    {
        var counts = new List<float>();
        counts.Add(count);
        return FormStringByPluralSeparator(sourceString, counts);
    }

    public static string GetPluralString(string sourceString, List<float> counts)
    {
        if (counts.Count == 0)
        {
            Debug.LogError("Counts array is empty");
            return String.Empty;
        }
        return FormStringByPluralSeparator(sourceString, counts);
    }

    private static string FormStringByPluralSeparator(string sourceString, List<float> counts)
    {
        // Plural only when the count is above 1, so 0 and 1 give the singular. The first count is
        // dropped unless it is the last, so extra spans reuse the last count; this changes the
        // caller's list.
        bool isPlural = counts[0] > 1 ? true : false;
        if (counts.Count > 1) counts.RemoveAt(0);

        int indexStartPluralSeparator = sourceString.IndexOf(plualStartSeparator);
        int indexEndPluralSeparator = sourceString.IndexOf(plualEndSeparator);

        if (indexStartPluralSeparator != -1 && indexEndPluralSeparator != -1)
        {
            string pluralSubString = sourceString.Substring(indexStartPluralSeparator, (indexEndPluralSeparator - indexStartPluralSeparator) + plualEndSeparator.Length);
            string pluralWords = pluralSubString.Replace(plualStartSeparator, String.Empty);
            pluralWords = pluralWords.Replace(plualEndSeparator, String.Empty);

            // The text between the markers must contain '/'. For example, "(s)apple/apples(/s) and
            // (s)pear/pears(/s)" with counts 1 and 2 gives "apple and pears".
            string[] pluralWordsSplitted = pluralWords.Split('/');
            pluralWords = pluralWordsSplitted[isPlural ? 1 : 0];
            // Replace swaps every copy of the same span; recursion then handles the next marker
            // until none is left.
            return FormStringByPluralSeparator(sourceString.Replace(pluralSubString, pluralWords), counts);
        }
        return sourceString;
    }
}
