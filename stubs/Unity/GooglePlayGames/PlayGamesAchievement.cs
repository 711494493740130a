// Stand-in for Google Play Games' PlayGamesAchievement (headless stand-in): an achievement the
// player has reported progress on (percent for a standard one, steps for an incremental one).
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesAchievement : IAchievement
    {
        internal PlayGamesAchievement(string id)
        {
            this.id = id;
        }

        public string id { get; set; }

        public double percentCompleted { get; set; }

        public bool completed { get { return percentCompleted >= 100.0; } }

        /// <summary>Steps added to an incremental achievement (its total is set in the Play console, which the stand-in has not).</summary>
        internal int currentSteps { get; set; }
    }
}
