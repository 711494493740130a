namespace Calleza.Enums
{
    /// <summary>
    /// NONE marks a quest, which has no period.
    /// </summary>
    public enum DailyTaskPeriod
    {
        DAILY,
        NONE,
        WEEKLY
    }
}
