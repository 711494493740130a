/*
 * Kinds of local notification: bowls unlocked by rarity, fish evolutions unlocked, and reminders
 * to unlock.
 */
namespace EatMe.PushNotification
{
    public enum LocalNotificationType
    {
        UNLOCKED_NORMAL_FISH_BOWL,
        UNLOCKED_RARE_FISH_BOWL,
        UNLOCKED_EPIC_FISH_BOWL,
        FORGOT_TO_UNLOCK_BOWL,
        UNLOCKED_FISH_EVO,
        FORGOT_TO_UNLOCK_FISH_EVO,
    }
}
