// Stand-in for Unity's IAchievement (headless engine stand-in): an achievement and the player's progress on it.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }

        double percentCompleted { get; set; }

        bool completed { get; }
    }
}
