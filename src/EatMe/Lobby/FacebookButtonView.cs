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
    /// Lobby chest button that connects the player to Facebook for the connect bonus. It unlocks
    /// with the friends page's battle count; once connected (or the bonus taken) it shows as done
    /// and no longer connects.
    /// </summary>
    public class FacebookButtonView : MonoBehaviour
    {
        // Image view
        public Image icon;
        public Image lockImage;
        public GameObject bonusTag;

        // Text view
        public Text titleText;

        // Interaction
        public Button facebookButton;
        public BubbleMsgViewData bubbleData;
        public event Action OnFacebookButtonClickedEvent;

        private bool IsUnlockedPage;
        private bool isConnected;
        private int unlockRemain;
        private int unlockRequire;
        private MaskableGraphic[] mask;

        private void Awake()
        {
            facebookButton.onClick.AddListener(OnFacebookButtonClicked);
            titleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_FacebookConnect");
            mask = new MaskableGraphic[] { icon, titleText };
            unlockRequire = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_FRIEND);
        }

        private void OnFacebookButtonClicked()
        {
            if (!IsUnlockedPage)
            {
                ShowTooltip();
            }
            else if (!isConnected && OnFacebookButtonClickedEvent != null)
            {
                OnFacebookButtonClickedEvent();
            }
        }

        private void ShowTooltip()
        {
            LobbyTutorialAction facebookTutorial = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, LobbyTutorialState.FB_CONNECT_TOOLTIP);
            Singleton<TooltipService>.Instance.ShowTooltip(facebookTutorial, unlockRemain);
        }

        public void UpdateButtonEnable(int currentCount)
        {
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = currentCount >= unlockRequire;
            lockImage.gameObject.SetActive(!IsUnlockedPage);

            foreach (MaskableGraphic item in mask)
            {
                item.color = IsUnlockedPage ? Color.white : Color.gray;
            }
        }

        /// <summary>
        /// A connected player has had the bonus, so the bonus tag goes and the button stops
        /// connecting.
        /// </summary>
        public void UpdateFacebookButton(bool isFBConnected)
        {
            isConnected = isFBConnected;
            bonusTag.SetActive(!isFBConnected);
            facebookButton.interactable = !isFBConnected;
        }
    }
}
