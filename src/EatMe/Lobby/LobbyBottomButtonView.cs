/*
 * One bottom-bar button. It forwards a click as OnButtonClickedEvent when its page is unlocked,
 * and otherwise shows a lock tooltip with the number of games still needed. SetUnlockRequire
 * stores the threshold, and UpdateButtonEnable must then be called with the games-played count to
 * work out the lock state and the remaining count. SetButtonActive only switches the animator
 * between its Show and Hide states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.UI.Bubble;
using EatMe.Tutorial;

namespace EatMe.Lobby
{
    public class LobbyBottomButtonView : MonoBehaviour
    {
        private const string SHOW_ANI_STATE_KEY = "Show";
        private const string HIDE_ANI_STATE_KEY = "Hide";

        public event Action         OnButtonClickedEvent;

        public LobbyBottomButtonState    stateType;
        public Button               button;
        public Text                 buttonText;
        public Image                blockImage;
        public Animator             animator;
        public BubbleMsgViewData    bubbleData;

        private bool    IsUnlockedPage;
        private int     unlockRemain;
        private int     unlockRequire;

        private LobbyTutorialAction tooltipAction;

        private void Awake()
        {
            button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            // A button without a block image always forwards clicks, whatever its lock state.
            if (IsUnlockedPage || blockImage == null)
            {
                if (OnButtonClickedEvent != null)
                    OnButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }
        }

        private void ShowTooltip()
        {
            // Only the Trophy, Friends, Shop and Tournament states map to a tooltip; any other
            // state stays at ERROR and the click does nothing.
            LobbyTutorialState state = LobbyTutorialState.ERROR;
            switch (stateType)
            {
                case LobbyBottomButtonState.Trophy:
                    state = LobbyTutorialState.PAGE_LEADERBOAED_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Friends:
                    state = LobbyTutorialState.PAGE_FRIEND_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Shop:
                    state = LobbyTutorialState.PAGE_SHOP_TOOLTIP;
                    break;
                case LobbyBottomButtonState.Tournament:
                    state = LobbyTutorialState.PAGE_TOURAMENT_TOOLTIP;
                    break;
            }
            if (state != LobbyTutorialState.ERROR)
            {
                // The tooltip action is built once and then reused, while unlockRemain is read
                // fresh on each click.
                if (tooltipAction == null)
                {
                    tooltipAction = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state);
                }
                Singleton<TooltipService>.Instance.ShowTooltip(tooltipAction, unlockRemain);
            }
        }

        public void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // For example, with a threshold of 5, 2 games played gives 3 remaining and the button
            // locked; 7 games played gives -2 and the button unlocked.
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = currentCount >= unlockRequire;

            if (blockImage != null)
            {
                blockImage.gameObject.SetActive(!IsUnlockedPage);
            }
        }

        public void SetButtonActive(bool isActive)
        {
            // Cross-fades to the chosen animator state over a normalized time of 0.125.
            animator.CrossFade(isActive ? SHOW_ANI_STATE_KEY : HIDE_ANI_STATE_KEY, 0.125f);
        }
    }
}
