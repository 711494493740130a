/*
 * Singleton entry point for on-screen announcements. It mirrors the controller's overloads and
 * hands each call to the ControllerAnnouncement singleton, which applies the default duration when
 * none is passed.
 */
using BranoVex.Util;
using System;


namespace EatMe.UI.Announcements
{
    public class ServiceAnnouncements : Singleton<ServiceAnnouncements>
    {
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Only the Instance access matters here, because it touches the controller singleton
            // during service initialization; the local variable is never read.
            var controller = Singleton<ControllerAnnouncement>.Instance;
        }

        public void ShowAnnouncement(AnnouncementType type, float timeDuration, object value = null)
        {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(type, timeDuration, value);
        }

        public void ShowAnnouncement(string message, float timeDuration)
        {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(message, timeDuration);
        }

        public void ShowAnnouncement(AnnouncementType type, object value = null)
        {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(type, value);
        }

        public void ShowAnnouncement(string message)
        {
            Singleton<ControllerAnnouncement>.Instance.ShowAnnouncement(message);
        }

        /// <summary>
        /// The type is ignored; only the raw message is shown, with the default duration.
        /// </summary>
        [Obsolete]
        public void ShowAnnouncement(AnnouncementType type, string message)
        {
            ShowAnnouncement(message);
        }
    }
}
