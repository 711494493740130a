/*
 * Runs the fish bowl reward popup. Show stores the bowl rarity, opens the popup and hands the
 * rewards to the view, which plays them out. The view's close request comes back as Hide, which
 * raises OnFishBowlRewardPopupCloseEvent after the base hide. A view request for a lobby tutorial
 * shows a shared tutorial controller. When that tutorial reports done, the state of the last
 * requested action decides whether the evolution tutorial popup opens next.
 */
using System;

using UnityEngine;

using Calleza.Enums;
using BranoVex.Util;
using BranoVex.Auth;

using SmartLocalization;

using EatMe.Popup;
using EatMe.Tutorial;
using EatMe.FishBowl;

namespace EatMe.FishBowl
{
    public class FishBowlRewardPopupController : PopupViewController<FishBowlRewardPopupController, IFishBowlRewardPopupView>
    {
        /// <summary>
        /// Raised each time Hide runs and something has subscribed, whether the hide came from the
        /// view's close request or from a direct call.
        /// </summary>
        public event Action OnFishBowlRewardPopupCloseEvent;

        FishBowlRarity rarity;

        LobbyTutorialActionController tutorial;
        LobbyTutorialState tutorialState;

        protected override void Awake()
        {
            base.Awake();

            // The view reports the end of its closing animation and its tutorial requests through
            // these two events, and the controller subscribes to them once here.
            View.OnRequestClose += OnRequestClosePopup;
            View.OnRequestLobbyTutorial += OnRequestShowLobbyTutorial;
        }

        public void Show(FishBowlRewardData[] rewards, FishBowlRarity fishBowlRarity)
        {
            rarity = fishBowlRarity;
            base.Show();
            View.DisplayRewards(rewards, fishBowlRarity);
        }

        public override void Hide()
        {
            // The base hide runs first, and the close event is raised only after it.
            base.Hide();
			if(OnFishBowlRewardPopupCloseEvent != null)
				OnFishBowlRewardPopupCloseEvent();
        }

        public override void OnAndroidBackButtonClicked()
        {
            // The view's coroutines are stopped before the base handling runs, so an unfinished
            // reward or closing animation does not keep going after the back button.
            View.ForceClosePopup();
            base.OnAndroidBackButtonClicked();
        }

        protected void OnRequestClosePopup()
        {
            Hide();
        }

        protected void OnRequestShowLobbyTutorial(LobbyTutorialAction action)
        {
            // The tutorial controller is created on the first request and reused after that.
            // Subscribing only at creation keeps OnActionDone from being attached once per
            // request.
            if (tutorial == null)
            {
                tutorial = new LobbyTutorialActionController(action);
                tutorial.OnActionDoneEvent += OnActionDone;
            }
            // Stored before showing so that OnActionDone reads the state of the most recent
            // action, not the first one.
            tutorialState = action.tutorialState;
            tutorial.Show(action);
            tutorial.BringToFront();
        }

        protected void OnActionDone()
        {
            // Only FIRST_PART_FOUND leads to another popup, and every other state ends here.
            switch (tutorialState)
            {
            case LobbyTutorialState.FIRST_PART_FOUND:
                PopupController<EvolutionTutorialPopupController>.Instance.ShowPopup(false);
                break;
            default:
                break;
            }
        }

        private void ShowPlayWithFriendPopup()
        {
            var targetPopupController = PopupController<GenericPopupController>.Instance;
            var title = SmartLocalization.LanguageManager.Instance.GetTextValue("PWF_Popup_Title");
            var msg = SmartLocalization.LanguageManager.Instance.GetTextValue("PWF_Popup_Msg");
            var fbButton = new GenericButtonData
            {
                color = ButtonColor.FACEBOOK,
                text = SmartLocalization.LanguageManager.Instance.GetTextValue("PWF_Popup_FB"),
                callback = () =>
                {
                    LoginService.Instance.ConnectToFacebook(false);
                }
            };

            var gpButton = new GenericButtonData
            {
                color = ButtonColor.GOOGLE,
                text = SmartLocalization.LanguageManager.Instance.GetTextValue("PWF_Popup_GP"),
                callback = LoginService.Instance.LoginToSocialPlatform
            };
            var notNowButton = new GenericButtonData
            {
                color = ButtonColor.GRAY,
                text = SmartLocalization.LanguageManager.Instance.GetTextValue("PWF_Popup_NotNow")
            };

            targetPopupController.ShowPopup(title, msg, fbButton, gpButton, notNowButton);
        }
    }
}
