using AnnouncmentType = EatMe.UI.Announcements.AnnouncementType;

/// <summary>
/// One match banner waiting to be shown: the banner that shows it, its kind and the value it
/// shows (a kill type, a leaderboard place).
/// </summary>
public class Announcment
{
    public AnnouncmentController announcmentController;
    public AnnouncmentType announcmentType;
    public object announcmentValue;
}
