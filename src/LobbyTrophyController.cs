/*
 * Leaderboard page of the lobby. It registers its ILobbyLeaderboardView with LeaderboardService
 * once, whichever of Awake or a show comes first. It asks the service for the active leaderboard
 * each time the page is shown, or for the tournament leaderboard through ShowTouramentPage.
 */
using EatMe.Leaderboard;
using EatMe.UI;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LobbyTrophyController : LobbyPage, ILobbyPageController
{
    private bool initialized;
    private ILobbyLeaderboardView leaderboardView;

    public Transform ViewTransform
    {
        get
        {
            return this.transform;
        }
    }

    public PageType pageType
    {
        get
        {
            return PageType.LEADERBOARD;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        // Guards registration so Awake and repeated shows register the view only once.
        if (!initialized)
        {
            initialized = true;
            leaderboardView = GetComponent<ILobbyLeaderboardView>();
            Singleton<EatMe.Leaderboard.LeaderboardService>.Instance.RegisterLeaderboardView(leaderboardView);
        }
    }

    public override void ShowPage(bool flag)
    {
        base.ShowPage(flag);
        Init();

        if (flag)
        {
            Singleton<EatMe.Leaderboard.LeaderboardService>.Instance.ShowActiveLeaderboard();
        }
    }

    public void ShowTouramentPage()
    {
        Debug.Log("ShowTouramentPage");
        // Calls the base ShowPage directly, skipping this class's override, so the active
        // leaderboard is not requested before the tournament one.
        base.ShowPage(true);
        Init();
        Singleton<EatMe.Leaderboard.LeaderboardService>.Instance.ShowTournamentLeaderboard();
    }

    public void EnableScrollRect(bool flag)
    {
        // leaderboardView is set only in Init, so this depends on Init having run.
        leaderboardView.SetScrollRectEnable(flag);
    }
}
