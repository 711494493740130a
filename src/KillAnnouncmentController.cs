/*
 * Shows kill streak announcements from a table of tiers held by AnnouncmentService. AddFishCount
 * adds a kill, and when no streak is running it opens one at the first tier and registers
 * KillTimerUpdate as a repeatable task. That update announces a tier once its fishCount kills fall
 * inside its time window, then moves to the next tier. Activation tweens the two bone heads out to
 * their default positions, and leaving tweens them back to the origin.
 */
using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;
using EatMe.Scripts.Util;
using Calleza.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillAnnouncmentController : AnnouncmentController
{
  #region CLASS && ENUM
  public enum KillType
  {
    NOM_NOM,
    DOUBLE_KILL,
    PENTA_KILL,
    UNSTOPPABLE,
    GOD_LIKE,
    SCHOOL_KILLA,
  }

  [Serializable]
  public struct KillAnnouncment
  {
    public KillType type;
    public int fishCount;
    public float time;
  }
  #endregion

  #region public Property
  public Image KillImage;
  /// <summary>
  /// Indexed by the KillType's numeric value, so the sprite order must follow the enum.
  /// </summary>
  public Sprite[] TextImages;
  public Animator boneHeadLeft;
  public Animator boneHeadRight;
  public Animator misc;
  public Vector3 boneHeadLeftDefaultPos;
  public Vector3 boneHeadRightDefaultPos;
  #endregion

  #region private member

  CanvasGroup[] groups;
  private int killCount;
  private float killCountTimer;
  private bool killCountProcessing;

  private int killAnnouncmentIdx;
  private KillAnnouncment currentKillAnnouncment;
  #endregion

  #region Implementation
  public override AnnouncmentType announcementType { get { return AnnouncmentType.KILL_COUNT; } }
  List<KillAnnouncment> killAnnouncments { get { return MonoSingleton<AnnouncmentService>.Instance.killAnnouncments; } }
  protected override float duration { get { return 2; } }

  public override void SetAnnouncmentValue(System.Object value)
  {
    // Expects a boxed int, which is unboxed to int and then cast to KillType.
    SetKillAnnouncment((KillType)(int)value);
  }

  protected void SetKillAnnouncment(KillType type)
  {
    BranoVex.Util.Debug.Log("SetKillAnnouncment : " + type);
    KillImage.sprite = TextImages[((int)type)];
    KillImage.SetNativeSize();
  }

  protected override void Awake()
  {
    base.Awake();

    iTween.Init(boneHeadLeft.gameObject);
    iTween.Init(boneHeadRight.gameObject);

    groups = GetComponentsInChildren<CanvasGroup>();
    SetActive(false);
  }

  protected override void OnDisactive()
  {
    base.OnDisactive();
    foreach (var group in groups)
      group.alpha = 0;

    misc.Stop();
    boneHeadLeft.Stop();
    boneHeadRight.Stop();

    misc.enabled = false;
    boneHeadLeft.enabled = false;
    boneHeadRight.enabled = false;

    // Resets to the origin, where OnActive starts its outward tween.
    boneHeadLeft.transform.localPosition = Vector3.zero;
    boneHeadRight.transform.localPosition = Vector3.zero;
  }

  protected override void OnActive()
  {
    base.OnActive();

    boneHeadLeft.transform.localPosition = Vector3.zero;
    boneHeadRight.transform.localPosition = Vector3.zero;

    PlayBoneHeadAnimation(boneHeadLeft, boneHeadLeftDefaultPos, false);
    PlayBoneHeadAnimation(boneHeadRight, boneHeadRightDefaultPos, false);
  }

  protected override void OnStartBackAnimation()
  {
    PlayBoneHeadAnimation(boneHeadLeft, Vector3.zero, true);
    PlayBoneHeadAnimation(boneHeadRight, Vector3.zero, true);
  }

  private void PlayBoneHeadAnimation(Animator bone, Vector3 pos, bool back)
  {
    bone.enabled = true;
    if (back)
    {
      bone.Play("back");
      AddTween(iTween.MoveTo(bone.gameObject, iTween.Hash("position", pos, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeInBack)));
    }
    else
    {
      bone.Play("start");
      AddTween(iTween.MoveTo(bone.gameObject, iTween.Hash("position", pos, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeOutBack)));
    }


  }

  /// <summary>
  /// The return value tells whether the streak window is still open. With tiers NOM_NOM (1 fish, 3
  /// s) and DOUBLE_KILL (2 fish, 4 s), the first kill reaches 1, announces NOM_NOM and resets count
  /// and timer for DOUBLE_KILL. Two more kills within 4 s announce DOUBLE_KILL; otherwise the
  /// window closes and the index returns to 0.
  /// </summary>
  private bool KillTimerUpdate()
  {
    if (killCountProcessing)
    {
      killCountTimer += Time.deltaTime;

      if (killCount >= currentKillAnnouncment.fishCount)
      {
        CreateAnnouncment(currentKillAnnouncment.type);
        NextKillAnnouncment();
      }

      killCountProcessing = killCountTimer < currentKillAnnouncment.time;
      if (!killCountProcessing)
        killAnnouncmentIdx = 0;
    }

    return killCountProcessing;
  }

  private void NextKillAnnouncment()
  {
    // Clamped to the last tier, so once the top tier is reached it keeps being reused.
    killAnnouncmentIdx = Mathf.Clamp(killAnnouncmentIdx + 1, 0, killAnnouncments.Count - 1);
    currentKillAnnouncment = killAnnouncments[killAnnouncmentIdx];
    killCountTimer = 0;
    killCount = 0;
  }

  public void AddFishCount()
  {
    killCount++;

    if (!killCountProcessing)
    {
      killAnnouncmentIdx = 0;
      killCountTimer = 0;
      currentKillAnnouncment = killAnnouncments[killAnnouncmentIdx];
      killCountProcessing = true;

      MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask(KillTimerUpdate);
    }
  }

  public override void ForceStopAnnouncment()
  {
    base.ForceStopAnnouncment();
    // Clearing the flag makes the next KillTimerUpdate return false and the next AddFishCount
    // start over at the first tier.
    killCountProcessing = false;
  }
  #endregion
}
