// Stand-in for Unity's UnityEngine.SocialPlatforms.Local (headless engine stand-in): the default
// social platform. The local user signs in at once (callback true) and has no friends; reported
// achievement progress is kept and loaded back, scores are kept per board, and every call is
// recorded in Calls (e.g. "ReportScore board 120").
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Records every call as text and keeps one local user, achievement progress and the last score
    /// per board. Progress and scores are stored only after Authenticate has signed the user in,
    /// and a stored achievement's progress only ever rises. The Calls and ReportedScore members
    /// belong to this stub alone and have no counterpart in Unity's Local class.
    /// </summary>
    public class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();
        private readonly List<Achievement> achievements = new List<Achievement>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly List<string> calls = new List<string>();

        public ILocalUser localUser { get { return user; } }

        /// <summary>The calls made on this platform, in order.</summary>
        public IList<string> Calls { get { lock (calls) return calls.ToArray(); } }

        /// <summary>The last score reported on a board, or null when none was.</summary>
        public long? ReportedScore(string board)
        {
            long score;
            lock (scores)
                return scores.TryGetValue(board, out score) ? score : (long?)null;
        }

        private void Record(string call)
        {
            lock (calls)
                calls.Add(call);
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            Record("Authenticate");
            var local = user as LocalUser;
            if (local != null)
                local.SetAuthenticated(true);
            if (callback != null)
                callback(true);
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
            Record("LoadFriends");
            var local = user as LocalUser;
            if (local != null)
                local.SetFriends(new IUserProfile[0]);
            if (callback != null)
                callback(user != null && user.authenticated);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            Record("LoadUsers " + string.Join(",", userIDs ?? new string[0]));
            var found = new List<IUserProfile>();
            if (userIDs != null)
                foreach (var id in userIDs)
                {
                    if (id == user.id)
                        found.Add(user);
                    foreach (var friend in user.friends)
                        if (friend.id == id)
                            found.Add(friend);
                }
            if (callback != null)
                callback(found.ToArray());
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Record("ReportProgress " + achievementID + " " + progress);
            if (!user.authenticated)
            {
                if (callback != null)
                    callback(false);
                return;
            }
            lock (achievements)
            {
                var a = achievements.Find(x => x.id == achievementID);
                if (a == null)
                    achievements.Add(new Achievement(achievementID, progress));
                else if (progress > a.percentCompleted)
                {
                    a.percentCompleted = progress;
                    a.lastReportedDate = DateTime.Now;
                }
            }
            if (callback != null)
                callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Record("LoadAchievements");
            IAchievement[] list;
            lock (achievements)
                list = achievements.ToArray();
            if (callback != null)
                callback(list);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Record("ReportScore " + board + " " + score);
            if (user.authenticated)
                lock (scores)
                    scores[board] = score;
            if (callback != null)
                callback(user.authenticated);
        }

        public void ShowAchievementsUI() { Record("ShowAchievementsUI"); }

        public void ShowLeaderboardUI() { Record("ShowLeaderboardUI"); }
    }
}
