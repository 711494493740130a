// Stand-in for the Facebook SDK's FB (headless stand-in): Init, login and logout of one local user
// (see LocalFacebookUser), the Graph API answered for that user (GraphApi), app requests and link
// shares that succeed. Answers come on the next frame of the frame loop, as the SDK's do. The
// session (granted permissions) is kept in PlayerPrefs, as the SDK keeps its token on the device,
// and FB.Init restores it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Facebook.Unity
{
    /// <summary>
    /// Init, login, API, AppRequest and ShareLink queue their work with Engine.Post and hand a
    /// Result to the callback through Deliver, which casts the one Result class to the interface
    /// that callback expects. Init and login both set the token through SignIn. Login merges
    /// public_profile, the current permissions and the requested ones without duplicates, and saves
    /// them for Init to restore.
    /// </summary>
    public static class FB
    {
        private const string SessionKey = "Facebook.StandIn.Permissions";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.Post(() =>
            {
                if (!IsInitialized)
                {
                    IsInitialized = true;
                    if (PlayerPrefs.HasKey(SessionKey))
                        SignIn(PlayerPrefs.GetString(SessionKey).Split(',').Where(p => p.Length > 0));
                }
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook stand-in] app activation recorded");
        }

        /// <summary>
        /// Every requested permission is granted at once without a dialog, so this never reports a
        /// cancel and declined_permissions is always empty, unlike the SDK, where the user can
        /// cancel or decline.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var requested = permissions == null ? new List<string>() : permissions.ToList();
            Engine.Post(() =>
            {
                if (!IsInitialized)
                {
                    Deliver(callback, Result.Failure("FB.Init() has not been called"));
                    return;
                }
                var granted = new List<string> { "public_profile" };
                if (AccessToken.CurrentAccessToken != null)
                    granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
                granted.AddRange(requested);
                var token = SignIn(granted.Distinct());
                PlayerPrefs.SetString(SessionKey, string.Join(",", token.Permissions));
                PlayerPrefs.Save();
                var permissionList = string.Join(",", token.Permissions);
                Deliver(callback, Result.Success(new Dictionary<string, object>
                {
                    { "access_token", token.TokenString },
                    { "user_id", token.UserId },
                    { "permissions", permissionList },
                    { "granted_permissions", permissionList },
                    { "declined_permissions", "" },
                    { "callback_id", "1" }
                }));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            PlayerPrefs.DeleteKey(SessionKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// formData is ignored here, unlike the SDK, which sends it with the request.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Engine.Post(() => Deliver(callback, GraphApi.Answer(query, method)));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Engine.Post(() => Deliver(callback, GraphApi.Answer(query, method)));
        }

        /// <summary>
        /// The request goes to the recipients given in "to"; with none given there is nobody to pick
        /// from (the local user has no friends), so it is sent to nobody and reports only its id.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            var recipients = to == null ? new List<string>() : to.Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
            if (excludeIds != null)
                recipients = recipients.Except(excludeIds).ToList();
            if (maxRecipients.HasValue && recipients.Count > maxRecipients.Value)
                recipients = recipients.Take(maxRecipients.Value).ToList();
            Engine.Post(() =>
            {
                if (!IsInitialized)
                {
                    Deliver(callback, Result.Failure("FB.Init() has not been called"));
                    return;
                }
                var result = new Dictionary<string, object> { { "request", LocalFacebookUser.NewObjectId() } };
                if (recipients.Count > 0)
                    result["to"] = string.Join(",", recipients);
                Debug.Log("[Facebook stand-in] app request \"" + message + "\" sent to " + recipients.Count + " recipient(s)");
                Deliver(callback, Result.Success(result));
            });
        }

        public static void ShareLink(System.Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            System.Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Engine.Post(() =>
            {
                if (!IsInitialized)
                {
                    Deliver(callback, Result.Failure("FB.Init() has not been called"));
                    return;
                }
                Debug.Log("[Facebook stand-in] link shared: " + contentURL + " \"" + contentTitle + "\"");
                Deliver(callback, Result.Success(new Dictionary<string, object>
                {
                    { "postId", LocalFacebookUser.Id + "_" + LocalFacebookUser.NewObjectId() }
                }));
            });
        }

        private static AccessToken SignIn(IEnumerable<string> permissions)
        {
            var token = new AccessToken(LocalFacebookUser.Token, LocalFacebookUser.Id, permissions);
            AccessToken.CurrentAccessToken = token;
            return token;
        }

        private static void Deliver<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (callback != null)
                callback((T)(object)result);
        }
    }
}
