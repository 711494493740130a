using System;

namespace BranoVex.Config
{
    /// <summary>
    /// What the client tells the auth and master servers about itself.
    /// </summary>
    [Serializable]
    public class AuthConfig
    {
        /// <summary>
        /// Version number the servers check (force update, update available).
        /// </summary>
        public int ClientVersion;
        public int ClientCommonVersion;
        /// <summary>
        /// Version shown to the player and reported as the analytics build.
        /// </summary>
        public string ClientVersionStr;
        /// <summary>
        /// The store or channel the build was made for.
        /// </summary>
        public string clientSource;
        /// <summary>
        /// In the editor only, log in with TestAuthUserId instead of this device's id.
        /// </summary>
        public bool UseTestAuthUserId;
        public string TestAuthUserId;
    }
}
