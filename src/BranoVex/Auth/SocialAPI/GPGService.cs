/*
 * Google Play Games implementation of SocialService: it routes Unity's Social API to the Play
 * Games platform and wraps its sign-in, server auth code, leaderboard and achievement calls.
 * Initialize has to run before the other members, because Authenticated and the user properties
 * read Social.localUser, which reaches Play Games only after activation. Most calls silently do
 * nothing when the user is not signed in, but GetServerAuthToken and SignOut throw
 * NotAuthenticatedException, and AttemptToLogin throws AlreadyAuthenticatedException when the user
 * is already signed in, so callers check Authenticated first.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using EatMe.Achievement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Debug = BranoVex.Util.Debug;


namespace BranoVex.Auth.SocialAPI
{
    public class GPGService : SocialService
    {
        public override bool Authenticated
        {
            get { return Social.localUser.authenticated; }
        }

        public override string DefaultPlayerName
        {
            get { return Authenticated ? Social.localUser.userName : string.Empty; }
        }

        public override string DefaultPlayerEmail
        {
            // The cast holds only after Initialize has activated Play Games as the Social
            // platform.
            get { return Authenticated ? ((PlayGamesLocalUser)Social.localUser).Email : string.Empty; }
        }

        public override string UserId
        {
            get { return Authenticated ? Social.localUser.id : string.Empty; }
        }

        /// <summary>
        /// The instance has to be initialized with the configuration before Activate makes Play
        /// Games the active Social platform; the plugin logs only in debug builds.
        /// </summary>
        public override void Initialize()
        {
            // The configuration requests the player email and a server auth code.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestServerAuthCode(false)
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = UnityEngine.Debug.isDebugBuild;
            PlayGamesPlatform.Activate();
        }

        /// <summary>
        /// The status argument is ignored and the code is passed on as given, so a failed request
        /// reaches the caller as an empty or null code, which LoginService treats as a failed
        /// login.
        /// </summary>
        public override void GetServerAuthToken(System.Action<string> callback)
        {
            if (Authenticated)
            {
                PlayGamesPlatform.Instance.GetServerAuthCode((status, code) =>
                                                             {
                                                                 callback(code);
                                                             });
            }
            else
            {
                throw new NotAuthenticatedException();
            }
        }

        /// <summary>
        /// Unlike SocialLogout, this throws when nobody is signed in.
        /// </summary>
        public void SignOut()
        {
            if (Authenticated)
            {
                PlayGamesPlatform.Instance.SignOut();
            }
            else
            {
                throw new NotAuthenticatedException();
            }
        }

        /// <summary>
        /// Throws when already signed in; LoginService checks Authenticated before calling.
        /// </summary>
        public override void AttemptToLogin(Action<bool> loginResultCallback)
        {
            if (!Authenticated)
            {
                Social.localUser.Authenticate(loginResultCallback);
            }
            else
            {
                throw new AlreadyAuthenticatedException();
            }
        }

        public override void SocialLogout()
        {
            if (Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.SignOut();
            }
        }

        /// <summary>
        /// When not signed in the score is dropped and nothing is logged.
        /// </summary>
        public override void UpdateLeaderboardScore(string leaderboardId, long score)
        {
            if (Authenticated)
            {
                Social.ReportScore(score, leaderboardId, (status) =>
                                                         {
                                                             Debug.Log(string.Format("Submitted Leaderboard Score to GPG leaderboard {2}: {0}, success: {1}", score, status, leaderboardId));
                                                         });
            }
        }

        #region Leaderboard
        public override void ShowLeaderboard(string leaderboardId)
        {
            Debug.Log("Showing leaderbard: " + Authenticated + "leaderbard: " + leaderboardId);
            if (Authenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            }
        }
        #endregion

        #region Achievement
        /// <summary>
        /// Loads every achievement and counts the completed ones; for example 10 loaded with 3
        /// completed passes 3 to the callback. Without sign-in it passes -1 straight away.
        /// </summary>
        public override void GetCompletedAchievementCount(Action<int> callback)
        {
            if (Authenticated)
            {
                Debug.Log("[GPGService] Getting Completed Achievement Count");
                PlayGamesPlatform.Instance.LoadAchievements((achievements) =>
                                                            {
                                                                int completedCount = achievements.Count((i) => i.completed);
                                                                Debug.Log(string.Format("[GPGService] Total achievements : {0}", achievements.Length));
                                                                Debug.Log(string.Format("[GPGService] Completed achievements : {0}", completedCount));
                                                                callback(completedCount);
                                                            });
            }
            else
            {
                Debug.Log("[GPGService] Failed to get completed achievement count due to not Authenticated.");
                callback(-1);
            }
        }

        /// <summary>
        /// Without sign-in nothing is reported and the callback is never invoked; the callback may
        /// be null.
        /// </summary>
        public override void ReportProgress(AchievementData aData, double progress, System.Action<bool> callback)
        {
            if (Authenticated)
            {
                if (!aData.isIncremental)
                {
                    // Non-incremental achievements take the value as Unity's progress percentage.
                    Social.ReportProgress(aData.googleId, progress, (status) =>
                                                                    {
                                                                        Debug.Log(string.Format("Unlocked Achievement to GPG {2}: {0}, success: {1}", progress, status, aData.googleId));
                                                                        if (callback != null)
                                                                        {
                                                                            callback(status);
                                                                        }
                                                                    });
                }
                else
                {
                    // Incremental achievements add steps, and the cast truncates the value, so 2.9
                    // adds 2 steps.
                    PlayGamesPlatform.Instance.IncrementAchievement(aData.googleId, (int)progress, (status) =>
                                                                                                   {
                                                                                                       Debug.Log(string.Format("Incremented Achievement to GPG {2}: {0}, success: {1}", progress, status, aData.googleId));
                                                                                                       if (callback != null)
                                                                                                       {
                                                                                                           callback(status);
                                                                                                       }
                                                                                                   });
                }
            }
        }

        public override void ShowAchievementsUI()
        {
            if (Authenticated)
            {
                Social.ShowAchievementsUI();
            }
        }
        #endregion
    }
}
