/*
 * A lobby button for the daily reward that stays locked and greyed until a battle count reaches a
 * configured threshold. Awake wires the click handler, sets the localized label, collects the
 * graphics to tint and reads the threshold from config. Callers then push the current count
 * through UpdateButtonEnable. That call decides whether a click raises
 * OnDailyRewardButtonClickedEvent or shows a tooltip with the number of battles still needed.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
    public class DailyRewardButtonView : MonoBehaviour
    {
        // Image view
        public Image icon;
        public Image tag;
        public Image lockImage;

        // Text view
        public Text rewardText;

        // Interaction
        public Button rewardButton;
        public BubbleMsgViewData bubbleData;
        public event Action OnDailyRewardButtonClickedEvent;

        /// <summary>
        /// Starts false, so until UpdateButtonEnable runs every click shows the tooltip, with an
        /// unlockRemain of 0.
        /// </summary>
        private bool IsUnlockedPage;
        private int unlockRemain;
        private int unlockRequire;
        private MaskableGraphic[] mask;

        private void Awake()
        {
            rewardButton.onClick.AddListener(OnDailyRewardButtonClicled);
            rewardText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_DailyReward");
            // Must be built here because UpdateButtonEnable iterates it; calling that method
            // before Awake would hit a null array.
            mask = new MaskableGraphic[] { icon, tag, rewardText };
            SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_DAILYREWARD));

        }



        private void OnDailyRewardButtonClicled()
        {
            if (IsUnlockedPage)
            {
                if (OnDailyRewardButtonClickedEvent != null)
                    OnDailyRewardButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }

        }

        private void ShowTooltip()
        {
            LobbyTutorialAction dailyRewardTutorial = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.DAILYREWARD_TOOLTIP);
            // The tooltip is given the remaining battle count that the last UpdateButtonEnable
            // call computed.
            Singleton<TooltipService>.Instance.ShowTooltip(dailyRewardTutorial, unlockRemain);
        }
        private void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // Example: with a requirement of 10 and a count of 3, remain is 7 and the button is
            // locked; with a count of 12, remain is -2, but the button is unlocked, so that value
            // is never shown.
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = currentCount >= unlockRequire;
            lockImage.gameObject.SetActive(!IsUnlockedPage);

            foreach (MaskableGraphic item in mask)
            {
                item.color = IsUnlockedPage ? Color.white : Color.gray;
            }

        }


    }
}
