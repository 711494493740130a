// Stand-in for Google Play Games' PlayGamesPlatform (headless stand-in): Activate makes it
// Social.Active; sign-in succeeds for the local player (PlayGamesLocalUser) on the next frame, and
// the server auth code, when the configuration asked for one, is "gpg-standin:" followed by the
// player id. The player has no friends;
// achievement progress and scores are kept and loaded back; the Play Games UI shows nothing.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityStandIn;

namespace GooglePlayGames
{
    /// <summary>
    /// Every answer is produced locally and posted with Engine.Post for a later frame, where the
    /// real plug-in would ask Google Play services over the network. All reports need a prior
    /// Authenticate, which is the only thing setting the authenticated flag. Achievement percent is
    /// capped at 100 and never lowered, and incremental steps just add up with no total. Each board
    /// keeps only its highest score. SignOut merely clears the flag.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        internal const string AuthCodePrefix = "gpg-standin:";

        private static PlayGamesPlatform instance;
        private readonly PlayGamesClientConfiguration configuration;
        private readonly PlayGamesLocalUser user;
        private readonly List<PlayGamesAchievement> achievements = new List<PlayGamesAchievement>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
                instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(ILocalUser localUser, Action<bool> callback)
        {
            Engine.Post(() =>
            {
                user.authenticated = true;
                if (DebugLogEnabled)
                    Debug.Log("[Play Games stand-in] signed in as " + user.id);
                if (callback != null)
                    callback(true);
            });
        }

        public void SignOut()
        {
            user.authenticated = false;
        }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            var status = !user.authenticated ? CommonStatusCodes.SignInRequired
                : configuration.IsRequestingAuthCode ? CommonStatusCodes.Success : CommonStatusCodes.DeveloperError;
            var code = status == CommonStatusCodes.Success ? AuthCodePrefix + user.id : null;
            Engine.Post(() =>
            {
                if (callback != null)
                    callback(status, code);
            });
        }

        public void LoadFriends(ILocalUser localUser, Action<bool> callback)
        {
            Engine.Post(() =>
            {
                user.friends = new IUserProfile[0];
                if (callback != null)
                    callback(user.authenticated);
            });
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            var found = new List<IUserProfile>();
            if (userIDs != null && Array.IndexOf(userIDs, user.id) >= 0)
                found.Add(user);
            Engine.Post(() =>
            {
                if (callback != null)
                    callback(found.ToArray());
            });
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                var a = Achievement(achievementID);
                a.percentCompleted = Math.Max(a.percentCompleted, Math.Min(progress, 100.0));
            }
            Reply(callback, ok);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            var ok = user.authenticated && !string.IsNullOrEmpty(achievementID) && steps >= 0;
            if (ok)
                Achievement(achievementID).currentSteps += steps;
            Reply(callback, ok);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list;
            lock (achievements)
                list = user.authenticated ? achievements.ToArray() : new IAchievement[0];
            Engine.Post(() =>
            {
                if (callback != null)
                    callback(list);
            });
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            var ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
                lock (scores)
                {
                    long best;
                    if (!scores.TryGetValue(board, out best) || score > best)
                        scores[board] = score;
                }
            Reply(callback, ok);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
        }

        private PlayGamesAchievement Achievement(string achievementID)
        {
            lock (achievements)
            {
                var a = achievements.Find(x => x.id == achievementID);
                if (a == null)
                {
                    a = new PlayGamesAchievement(achievementID);
                    achievements.Add(a);
                }
                return a;
            }
        }

        private static void Reply(Action<bool> callback, bool ok)
        {
            Engine.Post(() =>
            {
                if (callback != null)
                    callback(ok);
            });
        }
    }
}
