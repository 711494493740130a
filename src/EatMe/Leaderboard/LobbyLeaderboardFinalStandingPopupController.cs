/*
 * Popup controller for the final-standing leaderboard. It closes on the view's close event, fills
 * the view before showing it, and turns a row's profile request into a profile popup request.
 */
using BranoVex.Util;
using BranoVex.Network;
using Calleza.Packets;
using EatMe.Trophy;
using EatMe.Profile;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardFinalStandingPopupController : PopupViewController<LobbyLeaderboardFinalStandingPopupController, LobbyLeaderboardFinalStandingPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnCloseClickedEvent += Hide;
            View.OnRequestProfilePopupEvent += OnRequestProfilePopup;
        }

        public void ShowLeaderboard(ITrophyLeadboardPlayerData[] items)
        {
            View.ShowLeaderboard(items);
            Show();
        }

        protected void OnRequestProfilePopup(long playerId)
        {
            // Every request from this popup passes true as the second argument.
            Singleton<ProfileService>.Instance.RequestProfilePopupInfo(playerId, true);
        }
    }
}
