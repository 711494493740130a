/*
 * Runs the fundamental-rules popup. Showing it starts the loading indicator, bumps a shown-count
 * config value and shows the view. When the view asks to close, the popup hides and the lobby is
 * asked to join a game.
 */
using UnityEngine;
using EatMe.Popup;
using BranoVex.Util;
using EatMe.Config;

namespace EatMe.Popup
{
    public class FundamentalRulesPopupController : PopupViewController<FundamentalRulesPopupController, FundamentalRulesPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestCloseEvent += OnRequestClose;
        }

        void OnRequestClose()
        {
            Hide();
            Singleton<LobbyService>.Instance.OnRequestJoinGame();
        }

        public void ShowPopup()
        {
            LoadingController.Instance.StartLoading();
            ConfigService.Instance.AddCount(ConfigNames.SHOW_FUNDAMENTAL_RULES_COUNT);
            View.ShowPopup();
            Show();
        }
    }
}
