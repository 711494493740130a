/*
 * Opens the split tutorial before a game. It starts the loading screen, adds one to the count of
 * times this tutorial was shown, resets the count of games without a split, then shows the view.
 * When the view asks to close, the popup hides and LobbyService is asked to join a game.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.Tutorial
{
    public class SplitTutorialPopupController : PopupViewController<SplitTutorialPopupController, SplitTutorialPopupView>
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
            Singleton<LoadingController>.Instance.StartLoading();

            // tang dem
            MonoSingleton<Config.ConfigService>.Instance.AddCount(Config.ConfigNames.SHOW_SPLIT_TUTORIAL_COUNT);
            MonoSingleton<Config.ConfigService>.Instance.ResetCount(Config.ConfigNames.HAVENT_SPLIT_IN_GAME_COUNT);

            View.ShowPopup();
            Show();
        }
    }
}
