/*
 * Lobby button that opens the task page once the player has played enough battles and otherwise
 * shows a tooltip with the battles still needed. The requirement comes from config in Awake, and
 * UpdateButtonEnable must be fed the current battle count to unlock it and grey the graphics.
 */
using System;
using EatMe.Config;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
    public class TaskButtonView : MonoBehaviour
    {
        public event System.Action OnTaskButtonClickedEvent;

        public Image icon, tag, lockImage;
        public Text taskText;
        public Button taskButton;
        public BubbleMsgViewData bubbleData;

        private bool IsUnlockedPage;
        private int unlockRemain;
        private int unlockRequire;
        private MaskableGraphic[] mask;

        private void Awake()
        {
            taskButton.onClick.AddListener(OnTaskButtonClicled);
            taskText.text = LanguageManager.Instance.GetTextValue("Button_Task");
            // Graphics tinted grey while locked.
            mask = new MaskableGraphic[] {icon, tag, taskText};
            SetUnlockRequire(ConfigService.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TASK));
        }

        private void OnTaskButtonClicled()
        {
            if (IsUnlockedPage)
            {
                if (OnTaskButtonClickedEvent != null) OnTaskButtonClickedEvent();
            }
            else
            {
                // Locked clicks never raise the click event.
                ShowTooltip();
            }
        }

        private void ShowTooltip()
        {
            LobbyTutorialAction action = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData,
                LobbyTutorialState.DAILYTASK_TOOLTIP);
            // unlockRemain is passed as the tooltip's count; it keeps its default of 0 until
            // UpdateButtonEnable runs.
            Singleton<TooltipService>.Instance.ShowTooltip(action, unlockRemain);
        }

        private void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateTaskButton(bool isAllTaskCompleted)
        {
            // Disables the button once every task is done.
            taskButton.interactable = !isAllTaskCompleted;
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // With a requirement of 5 and 3 battles played, remain is 2, the page stays locked and
            // the graphics turn grey; at 5 or more it unlocks and they turn white.
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = (currentCount >= unlockRequire);
            lockImage.gameObject.SetActive(!IsUnlockedPage);
            foreach (var graphic in mask)
            {
                graphic.color = IsUnlockedPage ? Color.white : Color.gray;
            }
        }
    }
}
