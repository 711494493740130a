/*
 * Shows a fish bowl as a Spine SkeletonGraphic and drives its spawn, pop and despawn animations.
 * Awake instantiates the bowl prefab as a child. UpdateImage then picks a skin from the rarity and
 * starts an idle loop. Spawn, Pop and Despawn start one-shot animations, and the completion
 * handler chains into the matching idle or raises the spawn and despawn events. IsGiftBox selects
 * the GiftBox_ variant of each animation.
 */
using BranoVex.Util;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace EatMe.FishBowl
{
  public class FishBowlImageView : MonoBehaviour, IFishBowlView
  {
    /// <summary>
    /// Each member's name is passed through ToString as the Spine animation name, so it must match
    /// the skeleton data exactly.
    /// </summary>
    private enum FishBowlAnimation
    {
      Idle = 0,
      Spawn,
      Open_Idle,
      Pop_Bowl,
      Despawn,

      GiftBox_Idle,
      GiftBox_Spawn,
      GiftBox_Open_Idle,
      GiftBox_Pop_Bowl,
      GiftBox_Despawn,

      MAX
    }

    /// <summary>
    /// Each member's name is passed through ToString as the Spine skin name.
    /// </summary>
    private enum FishBowlSkin
    {
      Epic_Bowl,
      Rare_Bowl,
      Uncommon_Bowl,
      Common_Bowl,
      Common_Tank,
      Rare_Tank,
      Epic_Tank,
      Diamond_Bowl,
      Legendary_Bowl,

      MAX
    }

    public event Action OnSpawnCompletedEvent;
    public event Action OnDespawnCompletedEvent;

    public bool IsGiftBox { get; set; }
    /// <summary>
    /// Only the four idle states loop. ChangeAnimation reads this after setting currentAnimation,
    /// so it describes the new animation.
    /// </summary>
    public bool IsLoop
    {
      get
      {
        if (currentAnimation == FishBowlAnimation.Idle) return true;
        if (currentAnimation == FishBowlAnimation.Open_Idle) return true;
        if (currentAnimation == FishBowlAnimation.GiftBox_Idle) return true;
        if (currentAnimation == FishBowlAnimation.GiftBox_Open_Idle) return true;
        return false;
      }
    }

    private SkeletonGraphic spineGraphic;
    private FishBowlAnimation currentAnimation;
    private FishBowlSkin currentSkin;
    private FishBowlRarity rarity;
    private bool spawnForReward = false;
    private bool Inited;

    private void Awake()
    {
      GetFishBowl(rarity);
    }

    /// <summary>
    /// Switches to the gift box look by setting the Common_Bowl skin that DAILY maps to and
    /// GiftBox_Idle as starting values, then reinitializing the skeleton. IsGiftBox stays true
    /// afterwards, because UpdateImage never clears it.
    /// </summary>
    public void WarpUp()
    {
      IsGiftBox = true;

      currentSkin = GetSkin(FishBowlRarity.DAILY);
      spineGraphic.initialSkinName = currentSkin.ToString();

      currentAnimation = FishBowlAnimation.GiftBox_Idle;
      spineGraphic.startingAnimation = currentAnimation.ToString();

      spineGraphic.Initialize(true);
    }
    [ContextMenu("IsGiftBox_True")]
    private void IsGiftBox_True()
    {
      IsGiftBox = true;
    }
    [ContextMenu("IsGiftBox_False")]
    private void IsGiftBox_False()
    {
      IsGiftBox = false;
    }

    /// <summary>
    /// Several rarities share Common_Bowl, and any rarity not listed is logged and falls back to
    /// Epic_Bowl.
    /// </summary>
    private FishBowlSkin GetSkin(FishBowlRarity rarity)
    {
      switch (rarity)
      {
        case FishBowlRarity.COMMON:
        case FishBowlRarity.TUTORIAL:
        case FishBowlRarity.DAILY:
        case FishBowlRarity.DAILY_TASK:
        case FishBowlRarity.GIFT:
          return FishBowlSkin.Common_Bowl;
        case FishBowlRarity.UNCOMMON:
          return FishBowlSkin.Uncommon_Bowl;
        case FishBowlRarity.RARE:
          return FishBowlSkin.Rare_Bowl;
        case FishBowlRarity.EPIC:
          return FishBowlSkin.Epic_Bowl;
        case FishBowlRarity.GIANT_TANK:
          return FishBowlSkin.Common_Tank;
        case FishBowlRarity.MAGICAL_TANK:
          return FishBowlSkin.Rare_Tank;
        case FishBowlRarity.SUPER_MAGICAL_TANK:
          return FishBowlSkin.Epic_Tank;
        case FishBowlRarity.DIAMOND:
          return FishBowlSkin.Diamond_Bowl;
        case FishBowlRarity.LEGENDARY:
          return FishBowlSkin.Legendary_Bowl;
      }

      Debug.LogFormat("== TODO | {0} not supported. Returned Epic_Bowl instead", rarity);
      return FishBowlSkin.Epic_Bowl;
    }

    private void ChangeSkin(FishBowlSkin skinName)
    {
      // Reinitializing rebuilds the skeleton with the new skin, so it is skipped when the skin is
      // unchanged, except on the first call, where Inited forces it.
      if (currentSkin != skinName || !Inited)
      {
        Inited = true;
        currentSkin = skinName;

        spineGraphic.initialSkinName = currentSkin.ToString();
        spineGraphic.Initialize(true);
      }
    }

    private void ChangeAnimation(FishBowlAnimation animationName)
    {
      currentAnimation = animationName;

      TrackEntry entry = spineGraphic.AnimationState.SetAnimation(0, animationName.ToString(), IsLoop);
      // Each new track entry gets its own Complete handler. Spine raises Complete at every loop
      // end of a looping idle, and OnAnimationComplete ignores those because idles have no case.
      entry.Complete += OnAnimationComplete;
    }

    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
      // Dispatches on currentAnimation rather than on the finished entry. Pop and Spawn chain into
      // an idle, with spawnForReward choosing Open_Idle over Idle, and the spawn event fires after
      // that switch. Despawn only raises its event.
      switch (currentAnimation)
      {
        case FishBowlAnimation.Despawn:
          if (OnDespawnCompletedEvent != null)
          {
            OnDespawnCompletedEvent();
          }
          break;
        case FishBowlAnimation.Pop_Bowl:
          ChangeAnimation(FishBowlAnimation.Open_Idle);
          break;
        case FishBowlAnimation.Spawn:
          ChangeAnimation(spawnForReward ? FishBowlAnimation.Open_Idle : FishBowlAnimation.Idle);
          if (OnSpawnCompletedEvent != null)
          {
            OnSpawnCompletedEvent();
          }
          break;

        case FishBowlAnimation.GiftBox_Despawn:
          if (OnDespawnCompletedEvent != null)
          {
            OnDespawnCompletedEvent();
          }
          break;
        case FishBowlAnimation.GiftBox_Pop_Bowl:
          ChangeAnimation(FishBowlAnimation.GiftBox_Open_Idle);
          break;
        case FishBowlAnimation.GiftBox_Spawn:
          ChangeAnimation(spawnForReward ? FishBowlAnimation.GiftBox_Open_Idle : FishBowlAnimation.GiftBox_Idle);
          if (OnSpawnCompletedEvent != null)
          {
            OnSpawnCompletedEvent();
          }
          break;
      }
    }

    /// <summary>
    /// Once spineGraphic exists, later calls only record the rarity, so the prefab loaded first
    /// stays and only its skin changes. Awake runs this with the field's default rarity.
    /// </summary>
    private void GetFishBowl(FishBowlRarity rarity)
    {
      this.rarity = rarity;
      if (spineGraphic == null)
      {
        spineGraphic = GameObjectUtil.InstantiatePrefabInChildren(gameObject, Singleton<ResourcesService>.Instance.GetFishBowlPrefab(rarity)).GetComponent<SkeletonGraphic>();
      }
    }

    public void UpdateImage(FishBowlRarity rarity)
    {
      if (rarity == FishBowlRarity.GIFT)
      {
        WarpUp();
      }
      GetFishBowl(rarity);
      ChangeSkin(GetSkin(rarity));
      ChangeAnimation(IsGiftBox ? FishBowlAnimation.GiftBox_Idle : FishBowlAnimation.Idle);
    }

    public void Spawn(bool isReward = true)
    {
      // OnAnimationComplete reads this flag when the spawn animation finishes.
      spawnForReward = isReward;
      ChangeAnimation(IsGiftBox ? FishBowlAnimation.GiftBox_Spawn : FishBowlAnimation.Spawn);
    }

    public void Pop()
    {
      ChangeAnimation(IsGiftBox ? FishBowlAnimation.GiftBox_Pop_Bowl : FishBowlAnimation.Pop_Bowl);
    }

    public void Despawn()
    {
      ChangeAnimation(IsGiftBox ? FishBowlAnimation.GiftBox_Despawn : FishBowlAnimation.Despawn);
    }
  }
}
