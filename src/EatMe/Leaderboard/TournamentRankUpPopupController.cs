using BranoVex.Util;
using EatMe.GameData;
using EatMe.Scripts.GameData;

namespace EatMe.Leaderboard
{
    /// <summary>
    /// Shows the player's climb in the tournament ranks (tier and stars) after a season's reward.
    /// </summary>
    public class TournamentRankUpPopupController : PopupViewController<TournamentRankUpPopupController, ITournamentRankUpPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestCloseEvent += Hide;
        }

        /// <summary>
        /// starsGained are the stars the reward added to the player's total, so the climb starts
        /// that many stars below the current total.
        /// </summary>
        public void Show(int starsGained)
        {
            int totalStars = GameDataContainer.PlayerData.TotalStarsCollected;
            int startStars, endStars;
            TournamentTier startTier = LeaderboardService.GetTier(totalStars - starsGained, out startStars);
            TournamentTier endTier = LeaderboardService.GetTier(totalStars, out endStars);

            // Shown first: the view animates the climb, which needs its object active.
            Show();
            View.Show(startTier, endTier, startStars, endStars);
        }
    }
}
