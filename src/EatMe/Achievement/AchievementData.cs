namespace EatMe.Achievement
{
    /// <summary>
    /// One achievement of the sign-in service. An incremental one is reported in steps that the
    /// service adds up; any other is unlocked by reporting full progress.
    /// </summary>
    public class AchievementData
    {
        public readonly string googleId;
        public readonly bool isIncremental;

        public AchievementData(string googleId, bool isIncremental)
        {
            this.googleId = googleId;
            this.isIncremental = isIncremental;
        }
    }
}
