/*
 * Extension on int that returns the localized text stored under ItemName_{id}, and falls back to
 * the id's digits only when the lookup returns null.
 */
using System;
using SmartLocalization;

namespace EatMe.FishBowl
{
    public static class ItemNameHelper
    {
        private const string ITEM_NAME_FORMAT = "ItemName_{0}";

        public static string ToItemNameStr(this int itemTemplateId)
        {
            return LanguageManager.Instance.GetTextValue(String.Format(ITEM_NAME_FORMAT, itemTemplateId) ) ?? itemTemplateId.ToString();
        }
    }
}
