/*
 * FishBonusInfo holds one fish bonus (type, modifier, level and lock state) and builds its
 * localized name and description anew on each property read. BonusPopupView shows a list of these
 * bonuses. It keeps a pool of BonusItemView instances under Grid that only grows, fills one view
 * per bonus and deactivates the rest. Awake creates the pool list and wires the close button, so
 * it has to run before DisplayBonusPopupView. Closing only raises OnCloseClickedEvent for a
 * listener to act on.
 */
using System;
using EatMe.Scripts.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Calleza.Enums;
using GameObjectUtil = EatMe.Scripts.Util.GameObjectUtil;

namespace EatMe.FishCollection
{
    public class FishBonusInfo
    {
        private const string BONUS_NAME_KEY = "BonusName_{0}";
        private const string BONUS_DESC_KEY = "BonusDesc_{0}";
        private const string SPECIFIC_BONUS_NAME_KEY = "BonusName_{0}_{1}";
        private const string SPECIFIC_BONUS_DESC_KEY = "BonusDesc_{0}_{1}";
        private const string UNLOCK_AT_LEVEL_KEY = "BonusUnlockAtLevel";
        private const string BONUS_NAME_FORMAT = "{0} {1}";

        public BonusType bonusType;
        public float bonusMod;
        public bool IsLocked;
        public int UnlockAtLevel;

        public int BonusLevel;
        private static readonly string[] BonusLevelsInRome = new[] { "I", "II", "III" };

        private string GetRomeBonusLevel()
        {
            // Levels 0, 1 and 2 map to I, II and III. Any other level yields an empty string, so
            // the name ends with the format's trailing space.
            return BonusLevel >= 0 && BonusLevel < BonusLevelsInRome.Length
                ? BonusLevelsInRome[BonusLevel]
                : string.Empty;
        }

        public string BonusName
        {
            get
            {
                // SOUND_FX_UPGRADE has its own text per level, under a key built from the enum
                // name and BonusLevel, with no numeral appended. Other types share one name per
                // type plus the numeral.
                if (bonusType == BonusType.SOUND_FX_UPGRADE)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(SPECIFIC_BONUS_NAME_KEY, bonusType, BonusLevel));
                }
                else
                {
                    return string.Format(BONUS_NAME_FORMAT, SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(BONUS_NAME_KEY, bonusType)), GetRomeBonusLevel());
                }
            }
        }

        public string BonusDesc
        {
            get
            {
                if (IsLocked)
                {
                    var str = SmartLocalization.LanguageManager.Instance.GetTextValue(UNLOCK_AT_LEVEL_KEY);
                    // A missing or empty template yields an empty string instead of being
                    // formatted; UnlockAtLevel fills the template's {0}.
                    return string.IsNullOrEmpty(str) ? string.Empty : string.Format(str, UnlockAtLevel);
                }
                else
                {
                    if (bonusType == BonusType.SOUND_FX_UPGRADE)
                    {
                        return SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(SPECIFIC_BONUS_DESC_KEY, bonusType, BonusLevel));
                    }
                    else
                    {
                        var str = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(BONUS_DESC_KEY, bonusType));
                        // bonusMod fills the template's {0}, so the template decides how the
                        // number is shown.
                        return string.IsNullOrEmpty(str) ? string.Empty : string.Format(str, bonusMod);
                    }
                }
            }
        }
    }
}

namespace EatMe.Popup
{
	using EatMe.FishCollection;
	using System.Collections.Generic;

	public class BonusPopupView : MonoBehaviour, BranoVex.Util.IView
	{
		[SerializeField]
		public Text Header;
		[SerializeField]
		public Button CloseButton;
        [SerializeField]
        public GameObject Grid;
        [SerializeField]
        public BonusItemView BonusItemPrefab;

        public event Action OnCloseClickedEvent;

		/// <summary>
		/// Views are never removed, and position i in this list is the row for items[i].
		/// </summary>
		private List<BonusItemView> bonusItems;

        public void DisplayBonusPopupView(FishBonusInfo[] items)
        {
            UpdateBonusItems(items);
        }

        void Awake()
        {
        	CloseButton.onClick.AddListener(OnCloseClicked);
        	bonusItems = new List<BonusItemView>();
        	Header.text = SmartLocalization.LanguageManager.Instance.GetTextValue("BonusHeader");
		}

        void OnCloseClicked()
        {
            if (OnCloseClickedEvent != null)
            {
                OnCloseClickedEvent();
            }
        }

        protected BonusItemView GetBonusItemView(int i)
        {
            // The update loop asks for indices in order, so a new view is only created when i
            // equals Count, and it lands at position i.
            if (i < bonusItems.Count)
            {
                return bonusItems[i];
            }

            var bonusItem = GameObjectUtil.InstantiatePrefabInChildren(Grid, BonusItemPrefab);
            bonusItems.Add(bonusItem);
            return bonusItem;
        }

        protected void UpdateBonusItems(FishBonusInfo[] items)
		{
			// For example, 2 items with 4 pooled views fill rows 0 and 1 and deactivate rows 2 and
			// 3, while 5 items with 3 pooled views create two new views.
			var maxBonusItemsCount = UnityEngine.Mathf.Max(items.Length, bonusItems.Count);
			for (int i = 0; i < maxBonusItemsCount; i++)
			{
				var isActive = i < items.Length;
				var bonusItemView = GetBonusItemView(i);
				bonusItemView.gameObject.SetActive(isActive);
				if(isActive)
				{
					// UpdateBonusItem may deactivate the row again if its type is NONE.
					bonusItemView.UpdateBonusItem(items[i]);
				}
			}
		}
    }
}
