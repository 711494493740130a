/*
 * Controller that forwards announcements to ViewAnnouncement. The overloads without a duration use
 * the 3-second default, and the typed overloads carry an optional value for the localized format
 * string.
 */
using BranoVex.Util;


namespace EatMe.UI.Announcements
{
    public class ControllerAnnouncement : SingletonController<ControllerAnnouncement, ViewAnnouncement>
    {
        /// <summary>
        /// Seconds an announcement stays on screen when the caller gives no duration.
        /// </summary>
        private const float defaultAnnouncementDuration = 3f;

        public void ShowAnnouncement(AnnouncementType type, object value = null)
        {
            ShowAnnouncement(type, defaultAnnouncementDuration, value);
        }

        public void ShowAnnouncement(string message)
        {
            ShowAnnouncement(message, defaultAnnouncementDuration);
        }

        public void ShowAnnouncement(AnnouncementType type, float timeDuration, object value = null)
        {
            View.ShowAnnouncement(type, timeDuration, value);
        }

        public void ShowAnnouncement(string message, float timeDuration)
        {
            View.ShowAnnouncement(message, timeDuration);
        }
    }
}
