/*
 * Announces a rank up when the player climbs at least count places within time seconds, then
 * blocks new checks for cooldown seconds. Each position change records the current rank and opens
 * a window only when idle. RankupUpdate and RankupCooldown run as repeatable tasks that share
 * rankupTimer.
 */
using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;
using UnityEngine;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using Calleza.Enums;

public class RankupAnnouncmentController : AnnouncmentController
{
  #region CLASS && ENUM
  [System.Serializable]
  public struct RankupAnnouncment
  {
    public float time;
    public int count;
    public float cooldown;
  }
  #endregion

  #region private member
  private float rankupTimer;
  private bool rankupProcessing;
  private bool rankupCoolingdown;
  private int rankupStartRank;
  private int rankupCurrentRank;
  #endregion

  #region Implementation
  public override AnnouncmentType announcementType { get { return AnnouncmentType.RANK_UP; } }
  RankupAnnouncment rankupAnnouncment { get { return MonoSingleton<AnnouncmentService>.Instance.rankupAnnouncment; } }

  protected override void Awake()
  {
    base.Awake();
    SetActive(false);
  }

  private bool RankupUpdate()
  {
    if (rankupProcessing)
    {
      rankupTimer += Time.deltaTime;

      // Starting at rank 8 with count 3, reaching rank 5 gives a climb of 3 and is announced,
      // while rank 6 keeps waiting until time has passed.
      if ((rankupStartRank - rankupCurrentRank) >= rankupAnnouncment.count)
      {
        CreateAnnouncment(AnnouncmentType.RANK_UP);
        rankupProcessing = false;
      }
      else
      {
        rankupProcessing = rankupTimer < rankupAnnouncment.time;
      }
    }

    // Also reached after ForceStopAnnouncment cleared the flag, so that call enters cooldown too.
    // Resetting the timer lets the cooldown count from zero.
    if (!rankupProcessing)
    {
      rankupTimer = 0;
      rankupCoolingdown = true;
      MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankupCooldown);
    }

    return rankupProcessing;
  }

  private bool RankupCooldown()
  {
    if (rankupCoolingdown)
    {
      rankupTimer += Time.deltaTime;
      rankupCoolingdown = rankupTimer < rankupAnnouncment.cooldown;
    }

    return rankupCoolingdown;
  }

  public void OnLeaderboardPositionChanged(int prev, int curr)
  {
    // Recorded on every change so a running window sees the latest rank, even one that drops
    // again.
    rankupCurrentRank = curr;
    if (!rankupProcessing && !rankupCoolingdown && curr < prev)
    {
      rankupStartRank = prev;
      rankupProcessing = true;
      rankupTimer = 0;
      MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankupUpdate);
    }
  }

  public override void ForceStopAnnouncment()
  {
    base.ForceStopAnnouncment();
    rankupProcessing = false;
    rankupCoolingdown = false;
  }
  #endregion
}
