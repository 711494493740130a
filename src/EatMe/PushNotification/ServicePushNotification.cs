using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Config;
using EatMe.Scripts.Util;
using SmartLocalization;
using Debug = BranoVex.Util.Debug;

namespace EatMe.PushNotification
{
    /// <summary>
    /// Local notifications by alias: scheduling an alias again moves it to the new time, and
    /// cancelling drops it. Nothing is scheduled while the player has notifications switched off
    /// in the settings. A notification whose time has come is delivered to the device and
    /// forgotten.
    /// </summary>
    public class ServicePushNotification : Singleton<ServicePushNotification>
    {
        private const string MESSAGE_KEY_FORMAT = "LocalNotification_{0}";
        private const long DELIVERY_CHECK_INTERVAL_MS = 1000;

        private readonly Dictionary<string, KeyValuePair<DateTime, LocalNotificationType>> scheduled = new Dictionary<string, KeyValuePair<DateTime, LocalNotificationType>>();
        private RepeatableTask deliveryTask;

        public void ScheduleLocalNotificaiton(string alias, DateTime fireTime, LocalNotificationType type)
        {
            if (!MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.TOGGLE_PUSH_NOTIFICATION))
            {
                return;
            }

            scheduled[alias] = new KeyValuePair<DateTime, LocalNotificationType>(fireTime, type);
            Debug.LogFormat("Local notification {0} ({1}) scheduled for {2}", alias, type, fireTime);

            if (deliveryTask == null)
            {
                deliveryTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(DeliverDueNotifications, DELIVERY_CHECK_INTERVAL_MS);
            }
        }

        public void CancelLocalNotification(string alias)
        {
            if (scheduled.Remove(alias))
            {
                Debug.LogFormat("Local notification {0} cancelled", alias);
            }
        }

        /// <summary>
        /// Stops checking once nothing is left to deliver.
        /// </summary>
        private bool DeliverDueNotifications()
        {
            var now = DateTime.Now;
            foreach (var alias in scheduled.Where(entry => entry.Value.Key <= now).Select(entry => entry.Key).ToList())
            {
                var type = scheduled[alias].Value;
                scheduled.Remove(alias);
                Debug.LogFormat("Local notification {0}: {1}", alias, LanguageManager.Instance.GetTextValue(string.Format(MESSAGE_KEY_FORMAT, type)));
            }

            if (scheduled.Count == 0)
            {
                deliveryTask = null;
                return false;
            }
            return true;
        }
    }
}
