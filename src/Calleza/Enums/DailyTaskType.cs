namespace Calleza.Enums
{
    /// <summary>
    /// The kind of a daily task. No caller names a member; the client only formats the value
    /// into localization keys.
    /// </summary>
    public enum DailyTaskType
    {
    }
}
