/*
 * A serializable record holding a notification alias, set only inside the class, and a fire time.
 */
using System;

namespace EatMe.PushNotification
{
    [Serializable]
    public class LocalNotification
    {
        public string Alias { get; private set; }

        public DateTime FireTime = new DateTime();
    }
}
