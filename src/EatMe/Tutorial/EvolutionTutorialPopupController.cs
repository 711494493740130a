/*
 * Drives the evolution tutorial popup. ShowPopup records whether to join a game afterwards,
 * updates the tutorial counters, starts loading only when joining, and shows the view with
 * collected fish 0. A close request asks the lobby to join when that flag was set, then hides the
 * popup.
 */
using UnityEngine;
using EatMe.Config;

namespace EatMe.Tutorial
{
    public class EvolutionTutorialPopupController : BranoVex.Util.PopupViewController<EvolutionTutorialPopupController, IEvolutionTutorialPopupView>
    {
        /// <summary>
        /// Set by ShowPopup and read on close; it decides whether closing joins a game.
        /// </summary>
        bool IsJoinGameNeeded;

        protected override void Awake()
        {
            base.Awake();
            View.OnRequestClosePopupEvent += OnRequestClose;
        }

        public void ShowPopup(bool joinGame)
        {
            IsJoinGameNeeded = joinGame;
            ConfigService.Instance.AddCount(ConfigNames.SHOW_EVO_TUTORIAL_COUNT);
            ConfigService.Instance.ResetCount(ConfigNames.HAVENT_EVO_IN_GAME_COUNT);
            if (IsJoinGameNeeded)
            {
                LoadingController.Instance.StartLoading();
            }
            View.Show(BranoVex.Util.Singleton<EatMe.FishCollection.FishCollectionService>.Instance.GetCollectedFish(0));
            Show();
        }

        void OnRequestClose()
        {
            if (IsJoinGameNeeded)
            {
                LobbyService.Instance.OnRequestJoinGame();
            }
            Hide();
        }
    }
}
