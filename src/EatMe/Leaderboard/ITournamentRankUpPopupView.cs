/*
 * Popup contract showing a change from a start tier and stars to an end tier and stars.
 */
using System;
using EatMe.GameData;
using BranoVex.Util;

namespace EatMe.Leaderboard
{
    public interface ITournamentRankUpPopupView : IView
    {
        event Action OnRequestCloseEvent;
        void Show(TournamentTier startTier, TournamentTier endTier, int startStars, int endStars);
    }
}
