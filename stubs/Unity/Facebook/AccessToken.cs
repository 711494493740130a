// Stand-in for the Facebook SDK's AccessToken (headless stand-in): the local user's token, set by a
// login (or restored by FB.Init from the stand-in's saved session) and cleared by FB.LogOut.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = new List<string>(permissions).AsReadOnly();
        }

        /// <summary>The token of the signed-in user, or null when nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        /// <summary>"fb-standin:" followed by the user id.</summary>
        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        /// <summary>The permissions granted so far.</summary>
        public IEnumerable<string> Permissions { get; private set; }
    }
}
