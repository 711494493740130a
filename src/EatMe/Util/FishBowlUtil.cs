/*
 * Extension method that maps a fish bowl rarity to the local notification type for unlocking a
 * bowl of that rarity.
 */
using Calleza.Enums;
using UnityEngine;
using EatMe.PushNotification;

namespace EatMe.Util
{
    public static class FishBowlUtil
    {
        public static LocalNotificationType RarityTypeToLocalToficationType (this FishBowlRarity rarity)
        {
            switch (rarity)
            {
                case FishBowlRarity.COMMON:
                    return LocalNotificationType.UNLOCKED_NORMAL_FISH_BOWL;
                case FishBowlRarity.EPIC:
                    return LocalNotificationType.UNLOCKED_EPIC_FISH_BOWL;
                case FishBowlRarity.RARE:
                    return LocalNotificationType.UNLOCKED_RARE_FISH_BOWL;
                // Any other rarity logs a warning and falls back to the normal fish bowl
                // notification instead of throwing.
                default:

                    BranoVex.Util.Debug.LogWarning(rarity + " not mapped to LocalNotificationType!");
                    return LocalNotificationType.UNLOCKED_NORMAL_FISH_BOWL;
            }
        }
    }
}
