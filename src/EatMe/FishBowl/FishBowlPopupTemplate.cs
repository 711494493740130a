/*
 * Gives the popup a read-only view of one fish bowl. Each property reads the bowl or
 * FishBowlService, PlayerGameDataService and ConfigService at the moment it is accessed, so a
 * template kept across timer ticks reports current values. The free-open and watch-video checks
 * build on each other and compare whole minutes left against config limits.
 */
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.Config;
using EatMe.GameData;
using EatMe.Scripts.Util;

namespace EatMe.FishBowl
{
    public struct FishBowlPopupTemplate
    {
        private readonly FishBowl fishBowl;
        
        public FishBowlPopupTemplate(FishBowl bowl)
        {
            fishBowl = bowl;
        }

        public FishBowlSlotState fishBowlSlotState => fishBowl.State;

		public FishBowlTemplate template => fishBowl.Template;
        
        public bool tooManyUnlocksInProgress => Singleton<FishBowlService>.Instance.TooManyUnlocksInProgress();
        public bool doubleUnlockActive => Singleton<FishBowlService>.Instance.DoubleUnlockActive;
        
        public int costToForceOpen => Singleton<FishBowlService>.Instance.GetCostToForceOpen(fishBowl);
        public bool hasEnoughToForceOpen => Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(costToForceOpen);

        public bool IsWatchVideoAvailable
        {
            get
            {
                if (fishBowlSlotState != FishBowlSlotState.UNLOCKING)
                {
                    return false;
                }

                if (!fishBowl.IsWatchVideoSpeedupAvailable)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The bowl is free only while unlocking and with whole minutes left at or below
        /// BOWL_FREE_UNLOCK_TIME_MINS. If that config is 5, 359 seconds gives 5 minutes and is
        /// free, while 360 gives 6 and is not.
        /// </summary>
        public bool IsFreeToOpen
        {
            get
            {
                if (fishBowlSlotState != FishBowlSlotState.UNLOCKING)
                {
                    return false;
                }
                
                if (TimeLeftUntilUnlockMins > MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BOWL_FREE_UNLOCK_TIME_MINS))
                {
                    return false;
                }

                return true;
            }
        }

        public int TimeLeftUntilUnlockSec => fishBowl.TimeLeftUntilUnlockInSec;
        private int TimeLeftUntilUnlockMins => TimeLeftUntilUnlockSec / 60;

        /// <summary>
        /// True when a rewarded video would finish the unlock: the video speed-up is available, the
        /// bowl is not already free, and the minutes left fit within BOWL_SPEED_UP_AMOUNT_MINS, for
        /// example 25 minutes left against a value of 30. The view then labels the video button
        /// Open Now instead of Speedup.
        /// </summary>
        public bool IsAbleToForceOpenByWatchVideo
        {
            get
            {
                if (!IsWatchVideoAvailable)
                {
                    return false;
                }

                if (IsFreeToOpen)
                {
                    return false;
                }

                if (TimeLeftUntilUnlockMins > MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BOWL_SPEED_UP_AMOUNT_MINS))
                {
                    return false;
                }
                
                return true;
            }
        }
    }
}
