using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using EatMe.Scripts.Util;
using EatMe.UI.Game;

/// <summary>
/// Runs the match banners: hands match events to the banners of the game view and shows the
/// banners they create one at a time, in the order they were created. Holds the banners'
/// settings: the kill-streak steps and the rank-climb window.
/// </summary>
public class AnnouncmentService : MonoSingleton<AnnouncmentService>
{
    /// <summary>
    /// Kill-streak steps in order; each fires when its fish count is eaten within its time after
    /// the step before.
    /// </summary>
    public List<KillAnnouncmentController.KillAnnouncment> killAnnouncments = new List<KillAnnouncmentController.KillAnnouncment>
    {
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.NOM_NOM, fishCount = 1, time = 3 },
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.DOUBLE_KILL, fishCount = 1, time = 3 },
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.PENTA_KILL, fishCount = 3, time = 6 },
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.UNSTOPPABLE, fishCount = 3, time = 6 },
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.GOD_LIKE, fishCount = 3, time = 6 },
        new KillAnnouncmentController.KillAnnouncment { type = KillAnnouncmentController.KillType.SCHOOL_KILLA, fishCount = 3, time = 6 },
    };

    /// <summary>
    /// A climb of count places within time seconds is announced, then no climb for cooldown
    /// seconds.
    /// </summary>
    public RankupAnnouncmentController.RankupAnnouncment rankupAnnouncment = new RankupAnnouncmentController.RankupAnnouncment
    {
        time = 5,
        count = 3,
        cooldown = 10
    };

    private readonly Queue<Announcment> announcments = new Queue<Announcment>();
    private AnnouncmentController showingController;
    private AnnouncmentController[] controllers;

    /// <summary>
    /// The game view's banners, looked up once the view exists.
    /// </summary>
    private AnnouncmentController[] Controllers
    {
        get
        {
            if (controllers == null || controllers.Length == 0)
            {
                controllers = Singleton<GameController>.Instance.GetAnnouncmentControllers();
            }
            return controllers;
        }
    }

    public void CreateAnnouncment(Announcment announcment)
    {
        announcments.Enqueue(announcment);
        ShowNextAnnouncment();
    }

    public void AddFishCount()
    {
        foreach (var controller in Controllers.OfType<KillAnnouncmentController>())
        {
            controller.AddFishCount();
        }
    }

    public void OnLeaderboardPositionChanged(int prev, int curr)
    {
        foreach (var controller in Controllers.OfType<RankupAnnouncmentController>())
        {
            controller.OnLeaderboardPositionChanged(prev, curr);
        }
        foreach (var controller in Controllers.OfType<LeaderboardAnnouncmentController>())
        {
            controller.LeaderboardUpdate(prev, curr);
        }
    }

    /// <summary>
    /// None of the game view's banners is about coins (the coins fly to the counter instead), so
    /// an eaten coin announces nothing.
    /// </summary>
    public void EatCoin(int coins)
    {
    }

    /// <summary>
    /// Banners still waiting are dropped and the running ones stopped, so none carries over into
    /// the next match.
    /// </summary>
    public void OnGameOver()
    {
        announcments.Clear();
        showingController = null;
        if (controllers != null)
        {
            foreach (var controller in controllers.Where(c => c != null))
            {
                controller.ForceStopAnnouncment();
            }
        }
    }

    private void Update()
    {
        ShowNextAnnouncment();
    }

    /// <summary>
    /// The next banner shows once the one before it has hidden.
    /// </summary>
    private void ShowNextAnnouncment()
    {
        if (showingController != null && showingController.isShowing)
        {
            return;
        }
        showingController = null;

        if (announcments.Count > 0)
        {
            var announcment = announcments.Dequeue();
            showingController = announcment.announcmentController;
            showingController.SetAnnouncmentValue(announcment.announcmentValue);
            showingController.ShowAnnouncment();
        }
    }
}
