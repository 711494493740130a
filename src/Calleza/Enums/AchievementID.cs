namespace Calleza.Enums
{
    /// <summary>
    /// No caller names a member.
    /// </summary>
    public enum AchievementID
    {
    }
}
