/*
 * Schedules a local reminder when the app is paused while a fish bowl is waiting to be unlocked,
 * and cancels it when the app resumes. A pause with a bowl to unlock schedules the notification
 * 120 seconds ahead under a fixed alias. Resuming cancels that alias only if this component
 * scheduled it.
 */
using EatMe.PushNotification;
using BranoVex.Util;
using System;
using UnityEngine;

namespace EatMe.FishBowl
{
    public class ForgotToUnlockFishBowlHelper : MonoBehaviour
    {
        private const int REMINDER_TIME_SECONDS = 120;
        private const string REMINDER_ALIAS = "FORGOT_TO_START_UNLOCKING_FISHBOWL";

        private DateTime reminderSentTime = new DateTime();
        private bool scheduledReminder = false;

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused && Singleton<FishBowlService>.Instance.HasFishBowlToUnlock())
            {
                scheduledReminder = true;
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(REMINDER_ALIAS, DateTime.Now.AddSeconds(REMINDER_TIME_SECONDS), LocalNotificationType.FORGOT_TO_UNLOCK_BOWL);
            }
            else if(!isPaused && scheduledReminder)
            {
                Singleton<ServicePushNotification>.Instance.CancelLocalNotification(REMINDER_ALIAS);
                scheduledReminder = false;
            }
        }
    }
}
