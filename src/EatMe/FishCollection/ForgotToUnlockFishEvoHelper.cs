using EatMe.PushNotification;
using BranoVex.Util;
using System;
using UnityEngine;

namespace EatMe.FishCollection
{
    /// <summary>
    /// Schedules a local reminder when the app is paused with an evolution whose parts are all
    /// collected but whose hatching has not been started, and cancels it on resume.
    /// </summary>
    public class ForgotToUnlockFishEvoHelper : MonoBehaviour
    {
        /// <summary>
        /// The reminder fires 120 seconds after the pause.
        /// </summary>
        private const int REMINDER_TIME_SECONDS = 120;
        private const string REMINDER_ALIAS = "FORGOT_TO_START_UNLOCKING_FISH_EVO";

        private bool scheduledReminder = false;

        private void OnApplicationPause(bool isPaused)
        {
            // The flag makes sure a cancel is only sent if this helper scheduled the reminder.
            if (isPaused && Singleton<FishCollectionService>.Instance.HasFishEvoToCollect())
            {
                scheduledReminder = true;
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(REMINDER_ALIAS, DateTime.Now.AddSeconds(REMINDER_TIME_SECONDS), LocalNotificationType.FORGOT_TO_UNLOCK_FISH_EVO);
            }
            else if (!isPaused && scheduledReminder)
            {
                Singleton<ServicePushNotification>.Instance.CancelLocalNotification(REMINDER_ALIAS);
                scheduledReminder = false;
            }
        }
    }
}
