using System;

namespace BranoVex.Auth
{
    /// <summary>
    /// Interface representing the required implementation for any Social service.
    /// This may include AppleGameCenter or GoogleGameServices, etc.
    /// </summary>
    public interface ISocialService
    {
        /// <summary>
        /// Event emitter to notify any subscribed objects that we have read user data from the Social service.
        /// </summary>
        event Action<System.Collections.Generic.List<FriendData>> OnFriendDataRecieved;

        #region Public properties 

        bool Authenticated { get; }
        
        string DefaultPlayerName { get; }
        
        string DefaultPlayerEmail { get; }

        string UserId { get; }
        
        #endregion

        /// <summary>
        /// The callback receives whether the login succeeded.
        /// </summary>
        void AttemptToLogin(Action<bool> loginResultCallback);

        void SocialLogout();
        
        /// <summary>
        /// The token is handed to the callback rather than returned.
        /// </summary>
        void GetServerAuthToken(Action<string> callback);

        void Initialize();

        void UpdateLeaderboardScore(string leaderboardId, long score);

        void ShowLeaderboard(string leaderboardId);

        /// <summary>
        /// The callback receives whether the report succeeded.
        /// </summary>
        void ReportProgress(EatMe.Achievement.AchievementData aData, double progress, Action<bool> callback);

        void ShowAchievementsUI();

        /// <summary>
        /// The result arrives through OnFriendDataRecieved, not as a return value.
        /// </summary>
        void GetFriendDataList();

        /// <summary>
        /// The count is handed to the callback rather than returned.
        /// </summary>
        void GetCompletedAchievementCount(Action<int> callback);

        void GetAchievementData();
    }
}
