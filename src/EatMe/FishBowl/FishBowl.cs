/*
 * Wraps one fish bowl slot's server data and tells listeners when it changes. UpdateSlotData
 * replaces the whole SM_FISHBOWL_SLOT and raises OnUpdated. DecrementUnlockTimeLeft counts the
 * stored unlock timer down by one per call and raises OnTimeLeftSecUpdate, or OnUpdated when it
 * reaches zero.
 */
using Calleza.Enums;
using Calleza.Packets;
using System;
using UnityEngine;

namespace EatMe.FishBowl
{
  public class FishBowl
  {
    public event Action OnUpdated;
    public event Action<int> OnTimeLeftSecUpdate;

    public sbyte SlotId { get { return slotData.slotId; } }
    public FishBowlSlotState State { get { return slotData.state; } }
    public FishBowlTemplate Template { get { return slotData.item; } }
    public bool IsWatchVideoSpeedupAvailable { get { return slotData.maySpeedUpByVideo; } }
    /// <summary>
    /// True once the unlock timer has run out while the slot is still UNLOCKING, e.g. a
    /// stateChangeTimeLeftSec of 0 or less.
    /// </summary>
    public bool Unlocked { get { return slotData.state == FishBowlSlotState.UNLOCKING && slotData.stateChangeTimeLeftSec <= 0; } }
    public bool CanUnlockedByVideo { get { return slotData.mayOpenByVideo; } }
    public int TotalUnlockTimeInSec { get { return slotData.item.totalUnlockTimeSec; } }
    /// <summary>
    /// The int division truncates before FloorToInt, so 150 seconds gives 2 minutes.
    /// </summary>
    public int TotalUnlockTimeInMin { get { return Mathf.FloorToInt(slotData.item.totalUnlockTimeSec / 60); } }
    public int TimeLeftUntilUnlockInSec { get { return slotData.stateChangeTimeLeftSec; } }
    public int TimeLeftUntilUnlockInMin { get { return Mathf.FloorToInt(slotData.stateChangeTimeLeftSec / 60); } }

    private SM_FISHBOWL_SLOT slotData;

    public bool IsInited;
    public bool IsNewFishBowl;

    public FishBowl(SByte slotId)
    {
      slotData = new SM_FISHBOWL_SLOT
      {
        slotId = slotId,
        state = FishBowlSlotState.EMPTY
      };
    }

    internal void UpdateSlotData(SM_FISHBOWL_SLOT slotData)
    {
      // This compares with the old data before it is overwritten, so it is true only on a later
      // update where an EMPTY slot turns LOCKED.
      IsNewFishBowl = IsInited && slotData.state == FishBowlSlotState.LOCKED && this.slotData.state == FishBowlSlotState.EMPTY;
      this.slotData = slotData;
      
      if (OnUpdated != null)
      {
        OnUpdated();
      }

      IsInited = true;
    }
    internal void DecrementUnlockTimeLeft()
    {
      // If the count hits zero but OnUpdated has no subscribers, the else branch reports the zero
      // through OnTimeLeftSecUpdate instead.
      if (--slotData.stateChangeTimeLeftSec == 0 && OnUpdated != null)
      {
        OnUpdated();
      }
      else
      {
        if (OnTimeLeftSecUpdate != null)
          OnTimeLeftSecUpdate(TimeLeftUntilUnlockInSec);
      }
    }
  }
}
