using System.Collections.Generic;
using BranoVex.Util;
using EatMe.GameState;
using EatMe.Popup;
using EatMe.Scripts.Util;

namespace EatMe.Lobby
{
    /// <summary>
    /// Popups queued with QueueShow are lobby popups. While the player is not in the lobby
    /// (starting up, offline, in a match) they wait here; on entering the lobby they go to
    /// PopupManager's queue in the order they were queued, to be shown one at a time.
    /// </summary>
    public class LobbyPopupQueueService : Singleton<LobbyPopupQueueService>
    {
        private readonly List<IPopupController> waitingPopups = new List<IPopupController>();

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }

        /// <summary>
        /// A popup waiting already keeps its place.
        /// </summary>
        public void QueueShow(IPopupController popup)
        {
            if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
            {
                MonoSingleton<PopupManager>.Instance.QueueOpenPopup(popup);
            }
            else if (!waitingPopups.Contains(popup))
            {
                waitingPopups.Add(popup);
            }
        }

        private void OnGameStateUpdated(Calleza.Enums.GameState state)
        {
            if (state == Calleza.Enums.GameState.LOBBY && waitingPopups.Count > 0)
            {
                var popups = waitingPopups.ToArray();
                waitingPopups.Clear();
                foreach (var popup in popups)
                {
                    MonoSingleton<PopupManager>.Instance.QueueOpenPopup(popup);
                }
            }
        }
    }
}
