/*
 * Base class for platform social services: it implements the shared friend-list and achievement
 * loading over Unity's Social API and leaves sign-in, tokens, leaderboards and achievement
 * reporting abstract. Friend data is merged into one list kept for the object's lifetime, and the
 * friend event is queued on the task manager instead of being raised inside the Social callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using EatMe.Achievement;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Debug = BranoVex.Util.Debug;


namespace BranoVex.Auth.SocialAPI
{
    public abstract class SocialService : MonoBehaviour, ISocialService
    {

        #region constructor
        protected SocialService()
        {
        }
        #endregion

        /// <summary>
        /// Accumulates across loads; friends are matched by SocialNetworkId, and entries are
        /// updated in place but never removed.
        /// </summary>
        private List<FriendData> myFriendsList = new List<FriendData>();
        private List<IAchievement> iAchievementList = new List<IAchievement>();

        public event System.Action<List<FriendData>> OnFriendDataRecieved;

        public abstract bool Authenticated { get; }

        public abstract string DefaultPlayerName { get; }

        public virtual string DefaultPlayerEmail { get { return string.Empty; } }

        public abstract string UserId { get; }

        /// <summary>
        /// Does nothing when not authenticated, so no event is raised.
        /// </summary>
        public void GetFriendDataList()
        {
            if(Authenticated)
            {
                LoadSocialFriends();
            }
        }

        private void LoadSocialFriends()
        {
            Social.localUser.LoadFriends((status)=>{
                Debug.Log("#PWF Social :: LoadSocialFriends(): " + status);
                
                if(status) {
                    Debug.Log("#PWF Social :: LoadSocialFriends(): Social.localUser.friends count :: " + Social.localUser.friends.Length);
                    foreach(IUserProfile friend in Social.localUser.friends) {
                        // Reuses the existing entry for a known friend, so loading twice does not
                        // add duplicates.
                        var newFriend = myFriendsList.FirstOrDefault((f) => f.SocialNetworkId == friend.id);
                        if(newFriend == null) {
                            newFriend = new FriendData();
                            myFriendsList.Add(newFriend);
                        }
                        newFriend.UpdateSocialFriendData(friend);
                        Debug.Log("#PWF My Friend: " + friend.userName + " id: " + friend.id);
                    }
                    
                    // Queued through the task manager with a delay argument of 0 rather than
                    // raised inside the load callback; listeners receive the same list instance
                    // each time.
                    MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
                    {
                        OnFriendDataRecieved(myFriendsList);
                    }, 0L);
                }
            });
        }

        /// <summary>
        /// Not gated on authentication; an empty result is not forwarded to AchievementService.
        /// </summary>
        public void GetAchievementData()
        {
            Social.LoadAchievements( ( achievements  ) => {

                if( achievements.Length > 0 ) 
                {
                    MonoSingleton<AchievementService>.Instance.OnReceivingAchievmentData( achievements.ToList() );
                }
            } );
        }

        public abstract void AttemptToLogin(Action<bool> loginResultCallback);

        public abstract void SocialLogout();

        public abstract void GetServerAuthToken(System.Action<string> callback);

        public abstract void Initialize();

        public abstract void UpdateLeaderboardScore(string leaderboardId, long score);
        #region Leaderboard
        public abstract void ShowLeaderboard(string leaderboardId);
        #endregion

        #region Achievement
        public abstract void GetCompletedAchievementCount(Action<int> callback);
        public abstract void ReportProgress(AchievementData aData, double progress, System.Action<bool> callback);
        public abstract void ShowAchievementsUI();
        #endregion

        protected class NotAuthenticatedException: System.Exception { public NotAuthenticatedException () : base() { } }
        protected class AlreadyAuthenticatedException: System.Exception { public AlreadyAuthenticatedException () : base() { } }
    }

}
