using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Lobby
{
    /// <summary>
    /// Lobby button that offers free shells for watching a video once the battle count reaches the
    /// configured threshold; until then a click shows a tooltip instead.
    /// </summary>
    public class ShellButtonView : MonoBehaviour
    {
        // Image view
        public Image icon;
        public Image lockImage;

        // Text view
        public Text titleText;

        // Interaction
        public Button shellButton;
        public BubbleMsgViewData bubbleData;
        public event Action OnShellButtonClickedEvent;

        private bool IsUnlockedPage;
        private int unlockRemain;
        private int unlockRequire;
        private MaskableGraphic[] mask;

        private void Awake()
        {
            shellButton.onClick.AddListener(OnShellButtonClicked);
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_GetFreeShell");
            // Tinted gray while locked; lockImage is only shown or hidden.
            mask = new MaskableGraphic[] { icon, titleText };
            unlockRequire = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FREE_SHELL);
        }

        private void OnShellButtonClicked()
        {
            if (IsUnlockedPage)
            {
                if (OnShellButtonClickedEvent != null)
                    OnShellButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }
        }

        private void ShowTooltip()
        {
            LobbyTutorialAction freeShellTutorial = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.GET_FREE_SHELL_TOOLTIP);
            Singleton<TooltipService>.Instance.ShowTooltip(freeShellTutorial, unlockRemain);
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // For example require 5 and count 3 leaves 2 battles, the number the tooltip shows.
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
