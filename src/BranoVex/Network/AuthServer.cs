/*
 * Sends a login request to an authentication server over HTTP and turns its JSON reply into
 * session state and events. Each Login method builds a query URL from config and device data, may
 * rewrite the host for a friend join, and then starts the Authenticate coroutine. Authenticate
 * retries network errors every two seconds, and it checks the decoded reply with IsResponseValid
 * before HandleValidResponse routes it to the success or failure handler. A success fills the
 * public properties and raises OnAuthSuccess. A failure raises OnForceUpdateRequired or
 * OnAuthFailed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;
using EatMe.Config;
using EatMe.Scripts.Util;
using GameAnalyticsSDK.Utilities;
using BranoVex.Config;
using BranoVex.Util;
using BranoVex.Util.TaskManager;

using Debug = BranoVex.Util.Debug;

namespace BranoVex.Network
{
	public class AuthServer
	{
		/// <summary>
		/// Codes passed as the first argument of OnAuthFailed; the second argument carries the
		/// error text, or an empty string.
		/// </summary>
		public const string FAILURE_INVALID_RESPONSE = "INVALID_RESPONSE";
		public const string FAILURE_COULDNT_CONNECT = "COULDNT_CONNECT";
		public const string FAILURE_SERVER_SIDE_ERROR = "SERVER_SIDE_ERROR";
		public const string FAILURE_FORCE_UPDATE = "FORCE_UPDATE";
		
		#region response parameters
		/// <summary>
		/// JSON keys read from the auth server reply.
		/// </summary>
		private const string SUCCESS = "success";
		private const string ACCOUNT_ID = "account_id";
		private const string AUTH_TOKEN = "auth_token";
		private const string UPDATE = "update";
		private const string MASTER_SERVER_IP = "master_server_ip";
		private const string MASTER_SERVER_PORT = "master_server_port";
		private const string MASTER_SERVER_WS_PORT = "master_server_ws_port";
		private const string MASTER_SERVER_HOST = "master_server_host";
		private const string FORCE_UPDATE = "force_update";
		private const string FRIEND_TO_JOIN_ID = "friend_to_join_id";
		#endregion
		
		/// <summary>
		/// Overwritten with the value the server returns on each successful login.
		/// </summary>
		public long FriendToJoinId;
		/// <summary>
		/// Shared by every login call. It counts consecutive network failures and is reset once a
		/// request completes without a transport error.
		/// </summary>
		private int authTryCounter = 0;
		
		public event Action OnAuthSuccess;
		public event Action OnUpdateAvailable;
		public event Action OnForceUpdateRequired;
		public event Action<string, string> OnAuthFailed;
		
		public bool Authed { get; private set; }
		public long AccountId { get; private set; }
		public string AuthToken { get; private set; }
		public string HostName { get; private set; }
		public int Port { get; private set; }
		public IPAddress IpAddress { get; private set; }
		
		public void LoginGuest(long friendToJoinId, string targetUrl)
		{
			Debug.Log("#auth Attempting to login [to AuthServer] as Guest");
			
			string url = string.Format(
				"{0}?device_id={1}&client_version={2}&client_source={3}&old_device_id={4}",
				MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.GetAuthURL(ServerConnectionType.None), 
				GetDeviceId(), 
				MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion, 
                MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource,
                GetOldDeviceId()
			);

            url = AppendFriendJoinInfo(url, targetUrl, friendToJoinId);

			MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(Authenticate(url));
		}

        public void LoginFacebook(string fbAuthToken, string targetUrl, long friendToJoinId)
		{
			Debug.Log("#auth Attempting to login [to AuthServer] as Facebook");
			
			string url = string.Format(
				"{0}?device_id={1}&client_version={2}&fb_auth_token={3}&client_source={4}",
				MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.GetAuthURL(ServerConnectionType.None), 
				GetDeviceId(), 
				MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion, 
				fbAuthToken, 
                MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource
			);

            url = AppendFriendJoinInfo(url, targetUrl, friendToJoinId);

			MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(Authenticate(url));
        }	
		
		
		public void LoginGameCenter(string accessToken, string targetUrl, long friendToJoinId = -1L)
		{
			Debug.Log("#auth Attempting to login [to AuthServer] with Game Center access token");
			
			string url = string.Format(
				"{0}?device_id={1}&client_version={2}&game_center_access_token={3}&client_source={4}",
				MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.GetAuthURL(ServerConnectionType.None), 
				GetDeviceId(), 
				MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion, 
				accessToken,
                MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource
			);
			
            url = AppendFriendJoinInfo(url, targetUrl, friendToJoinId);

			MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(Authenticate(url));
		}

        public void LoginGooglePlayGames(string accessToken, string userId, string targetUrl, long friendToJoinId)
        {
            Debug.Log("#auth Attempting to login [to AuthServer] with Google Play Games access token");

            // The placeholders are out of order: argument 3 is the access token and argument 5 is
            // the user id.
            string url = string.Format(
                    "{0}?device_id={1}&client_version={2}&client_source={4}&gpg_usr_id={5}&google_play_access_token={3}",
                    MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.GetAuthURL(ServerConnectionType.None),
                    GetDeviceId(),
                    MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion,
                    accessToken,
                    MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource,
                    userId
                );

            url = AppendFriendJoinInfo(url, targetUrl, friendToJoinId);

            MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(Authenticate(url));
        }
		
		private string AppendFriendJoinInfo(string authUrl, string targetUrl, long friendToJoinId)
		{
			Debug.Log("Attempting to append friend join info: "+friendToJoinId+"friend auth url "+targetUrl);
			// Zero or negative ids, including the default -1, mean there is no friend to join, so
			// the URL is returned unchanged.
			if(friendToJoinId <= 0)
				return authUrl;
			
			// Only DNS-style names are accepted; an IP address, an empty string or null yields a
			// different host type, and the join info is dropped.
			if(Uri.CheckHostName(targetUrl) != UriHostNameType.Dns)
			{
				Debug.LogWarning("Ignoring friend join info, invalid friend auth url " + targetUrl);
				return authUrl;
			}
			
			int schemeEnd = authUrl.IndexOf("://", StringComparison.Ordinal);
			string scheme = schemeEnd >= 0 ? authUrl.Substring(0, schemeEnd + 3) : "http://";
			string replacement = schemeEnd >= 0 ? authUrl.Substring(schemeEnd + 3) : authUrl; //strip scheme, keep it for the new url
			return scheme + targetUrl +"."+replacement + "&friend_to_join_id=" + friendToJoinId;
		}

		/// <summary>
		/// Port, IpAddress and FriendToJoinId keep their previous values.
		/// </summary>
		public void ClearData()
		{
			Authed = false;
			AccountId = 0;
			AuthToken = string.Empty;
			HostName = null;
		}

		private IEnumerator Authenticate(string url)
		{
			authTryCounter++;
			// Logs only the part before '?', so query values such as device ids and tokens do not
			// appear.
			Debug.Log("#auth Authenticating [try no="+authTryCounter+"] with url: " + url.Split('?')[0]);
			WWW www = new WWW(url);
			yield return www;

			if(www.error != null)
			{
				string error = www.error;
				Debug.Log("Error authenticating " + www.error);
				// OnAuthFailed is raised on every eighth consecutive failure (tries 8, 16, ...) or
				// at once on a timeout. Retrying continues either way.
				if(authTryCounter%8 == 0 || error.Contains("timed out"))
				{
					OnAuthFailed.Invoke(FAILURE_COULDNT_CONNECT, www.error);
				}
				yield return new WaitForSeconds(2f);
				Debug.Log("#auth Retrying auth after failure");
				// Starts a fresh coroutine with the same URL, so the counter keeps climbing until
				// a request succeeds at the transport level.
				MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(Authenticate(url));
				yield break;
			}
			else
			{
				authTryCounter = 0; //reset the counter
			}
			string response = www.text;
			Debug.Log("Auth response received");
			// The cast assumes the reply's top-level JSON value is an object. IsResponseValid
			// treats a null result as invalid.
			Hashtable dict = (Hashtable)GA_MiniJSON.JsonDecode(response);
						
			if(IsResponseValid(dict))
			{
			    HandleValidResponse(dict);
			}
			else
			{
				Debug.LogWarning("Invalid response from Auth server");
				OnAuthFailed.Invoke(FAILURE_INVALID_RESPONSE, string.Empty);
			}
		}

	    private void HandleValidResponse(Hashtable dict)
	    {
	        // IsResponseValid has already confirmed that this key exists and holds a bool.
	        bool success = (bool)dict[SUCCESS];
			
			if(success)
			{
				HandleAuthSuccess(dict);
			}
			else
			{
				HandleAuthFailed(dict);
			}
	    }

		private void HandleAuthSuccess(Hashtable dict)
		{
			AccountId = Int64.Parse((string)dict[ACCOUNT_ID]);
			AuthToken = (string)dict[AUTH_TOKEN];
			bool update = (bool)dict[UPDATE];
			// The WebSocket port is used on WebGL builds or when WebSockets are enabled; the plain
			// port is used otherwise.
			Port = Int32.Parse(Application.platform == RuntimePlatform.WebGLPlayer || WebSocketWrapper.Instance.EnableWebSocket ? (string)dict[MASTER_SERVER_WS_PORT] : (string)dict[MASTER_SERVER_PORT]);
			HostName = (string)dict[MASTER_SERVER_HOST];
			IpAddress = IPAddress.Parse((string)dict[MASTER_SERVER_IP]);
			FriendToJoinId = Int64.Parse((string)dict[FRIEND_TO_JOIN_ID]);
			// Authed is set only after every field has parsed, so a parse exception leaves it
			// unchanged.
			Authed = true;
			Debug.Log("Successfully logged in account_id=" + AccountId + " update: " + update + " end point:"+HostName+" port "+Port);
			// OnAuthSuccess always fires before OnUpdateAvailable, so listeners see a completed
			// login before the update notice.
			OnAuthSuccess.Invoke();
			if(update)
			{
				OnUpdateAvailable.Invoke();
			}
		}

		private void HandleAuthFailed(Hashtable dict)
		{
			// A force-update flag takes precedence over any error message in the same reply.
			if(dict.ContainsKey(FORCE_UPDATE) && (bool)dict[FORCE_UPDATE])
			{
				OnForceUpdateRequired.Invoke();
			}
			else if(dict.ContainsKey("error") && !string.IsNullOrEmpty((string)dict["error"]))
			{
				string error = (string)dict["error"];
				
				Debug.LogWarning("Failed to authenticate: " + error);
				OnAuthFailed.Invoke(FAILURE_SERVER_SIDE_ERROR, error);
			}
			else
			{
				// Reached when the "error" key is missing or its value is empty, since an empty
				// error still passes IsResponseValid.
				OnAuthFailed.Invoke("UNKNOWN", string.Empty);
			}
		}

		/// <summary>
		/// Returns false when the reply is null, has no success flag, or a cast or parse fails. A
		/// successful reply must have a parseable account id and master port. A failed reply must
		/// carry an "error" key or a true force_update flag.
		/// </summary>
		private bool IsResponseValid(Hashtable dict)
		{
			if(dict == null)
			{
				return false;
			}
			
			if(!dict.ContainsKey(SUCCESS))
			{
				return false;
			}

			try
			{
				bool success = (bool)dict[SUCCESS];
				if(success)
				{
					// These values are parsed only so that bad formats throw here and are caught
					// below; the results are discarded.
					long accountId = Int64.Parse((string)dict[ACCOUNT_ID]);
					string authToken = (string)dict[AUTH_TOKEN];
					bool update = (bool)dict[UPDATE];
					string masterServerIp = (string)dict[MASTER_SERVER_IP];
					int masterServerPort = Int32.Parse((string)dict[MASTER_SERVER_PORT]);
			    }
				else
				{
					return dict.ContainsKey("error") || (dict.ContainsKey(FORCE_UPDATE) && (bool)dict[FORCE_UPDATE]);
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogWarning("Error validating response " + e);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// In the editor with the test flag on, the configured test id replaces the hardware
		/// identifier.
		/// </summary>
		public string GetDeviceId()
		{
			if(MonoSingleton<ConfigService>.Instance.Config.AuthConfig.UseTestAuthUserId && Application.isEditor)
			{
				return MonoSingleton<ConfigService>.Instance.Config.AuthConfig.TestAuthUserId;
			}
			
			return SystemInfo.deviceUniqueIdentifier;
		}

		/// <summary>
		/// Follows the same rule as GetDeviceId and returns the same value.
		/// </summary>
		public string GetOldDeviceId()
		{
			if(MonoSingleton<ConfigService>.Instance.Config.AuthConfig.UseTestAuthUserId && Application.isEditor)
			{
				return MonoSingleton<ConfigService>.Instance.Config.AuthConfig.TestAuthUserId;
			}
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}
