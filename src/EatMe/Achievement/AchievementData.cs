using Calleza.Enums;

namespace EatMe.Achievement
{
    /// <summary>
    /// One achievement: its id for the game's server and for the sign-in service. An incremental
    /// one is reported to the sign-in service in steps that the service adds up; any other is
    /// unlocked by reporting full progress.
    /// </summary>
    public class AchievementData
    {
        public readonly AchievementID id;
        public readonly string googleId;
        public readonly bool isIncremental;

        public AchievementData(AchievementID id, string googleId, bool isIncremental)
        {
            this.id = id;
            this.googleId = googleId;
            this.isIncremental = isIncremental;
        }
    }
}
