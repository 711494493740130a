// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl.Achievement (headless engine stand-in): an
// achievement the local platform has had progress reported on; completed at 100 percent.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Achievement : IAchievement
    {
        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
            lastReportedDate = DateTime.Now;
        }

        public string id { get; set; }

        public double percentCompleted { get; set; }

        public bool completed { get { return percentCompleted >= 100.0; } }

        public DateTime lastReportedDate { get; internal set; }
    }
}
