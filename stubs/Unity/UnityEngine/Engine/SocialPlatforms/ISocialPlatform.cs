// Stand-in for Unity's ISocialPlatform (headless engine stand-in): what Social forwards to its
// active platform (a platform SDK such as Play Games installs its own as Social.Active).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void Authenticate(ILocalUser user, Action<bool> callback);

        void LoadFriends(ILocalUser user, Action<bool> callback);

        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void LoadAchievements(Action<IAchievement[]> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowAchievementsUI();

        void ShowLeaderboardUI();
    }
}
