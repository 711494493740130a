/*
 * Owns the master-server connection, the AuthServer and the packet-received service, and routes a
 * login through them. AuthServer success opens the master connection, and SM_MASTER_SERVER_INIT is
 * answered with CM_MASTER_AUTH and used to record the server clock offset. The auth response or a
 * close packet then decides whether to finish loading, log in again, or block reconnection and
 * show a popup. Master connect and disconnect callbacks become global events.
 * lastDisconnectionTime and hasAuthedBefore mark a 110-second window in which a login reuses the
 * stored endpoint and the auth packet claims a resumed game.
 */
using Calleza.Packets;
using UnityEngine;
using BranoVex.Network.Packets;
using System;
using Calleza.Enums;
using BranoVex.Network.Event;
using BranoVex.EventDispatcher;
using EatMe.Scripts.Util;
using EatMe.Config;
using EatMe.Util;
using EatMe.Popup;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using BranoVex.Network.Crypto;
using BranoVex.Auth;
using Toolbox.Util;
using Debug = BranoVex.Util.Debug;
using DeviceType = Calleza.Enums.DeviceType;

namespace BranoVex.Network
{
	public class Server
	{
		/// <summary>
		/// The constructor runs during type initialization, registering this instance with the
		/// global dispatcher and packet service.
		/// </summary>
		public static Server INSTANCE = new Server();
		public static CryptContext CryptContext = new CryptContext();

		public static bool HasInternetReachability
		{
			get
			{
				return Application.internetReachability != NetworkReachability.NotReachable;
			}
		}

		private MasterServerConnection MasterServerConnection;
		public AuthServer AuthServer {
			get;
			private set;
		}
		/// <summary>
		/// MinValue keeps both 110-second windows closed until a master disconnection is recorded.
		/// </summary>
		private DateTime lastDisconnectionTime = DateTime.MinValue;

		public long PacketsSent { get; private set; }
		public long PacketsReceived { get { return PacketReceivedService.PacketsReceived; } }
		/// <summary>
		/// These are averages over the whole run, not recent rates: 600 packets after 120 s of
		/// realtime gives 5, truncated to int.
		/// </summary>
		public int PacketsSentPerSecond { get { return (int)(PacketsSent / Time.realtimeSinceStartup); } }
		public int PacketsReceivedPerSecond { get { return (int)(PacketsReceived / Time.realtimeSinceStartup); } }

		public long BytesSent { get { return MasterServerConnection.BytesSent; } }
		public long BytesReceived { get { return MasterServerConnection.BytesReceived; } }
		public int BytesSentPerSecond { get { return (int)(BytesSent / Time.realtimeSinceStartup); } }
		public int BytesReceivedPerSecond { get { return (int)(BytesReceived / Time.realtimeSinceStartup); } }

		private PacketReceivedService PacketReceivedService;

		public Action OnConnectedToMasterServer;
		public long ServerTimeDiffInSec;
		public DateTime ServerTime
		{
			get
			{
				// ServerTimeDiffInSec is UTC now minus server time, so subtracting it moves toward
				// the server clock.
				return DateTime.UtcNow.AddSeconds(-ServerTimeDiffInSec);
			}
		}

		private bool hasAuthedBefore = false;

		/// <summary>
		/// The protocol object is shared by the factory and the connection. The packet service must
		/// exist before the socket provider that feeds it, and listeners are attached only after
		/// the connection and AuthServer exist.
		/// </summary>
		public Server() {
			IProtocol clientToServerProtocol = new DefaultProtocol(PacketIdType.SHORT);
			Calleza.Packets.EatMePacketFactory factory = new Calleza.Packets.EatMePacketFactory();
			factory.protocol = clientToServerProtocol;

			PacketReceivedService = new DefaultPacketReceivedService(factory);

			var socketProvider = new UnitySocketProvider(PacketReceivedService);
			MasterServerConnection = new MasterServerConnection (clientToServerProtocol, factory, socketProvider);

			AuthServer = new AuthServer ();
			RegisterEventListeners ();
			RegisterPacketListeners (this);
			GlobalEventDispatcher.GED.AddEventListener (this);
		}

		public void RegisterPacketListeners(object objectInstance)
		{
			PacketReceivedService.RegisterPacketListeners(objectInstance);
		}

        public bool IsConnected()
        {
            return MasterServerConnection.Connected;
        }

		/*
		 * Connection setups
		 */

		public void GameCenterLogin(string accessToken, string targetUrl = null, long friendToJoinId = 0)
		{
			AuthServer.LoginGameCenter(accessToken, targetUrl, friendToJoinId);
		}

		public void GooglePlayGamesLogin(string accessToken, string userId, string targetUrl = null, long friendToJoinId = 0)
		{
			AuthServer.LoginGooglePlayGames(accessToken, userId, targetUrl, friendToJoinId);
		}

		public void DeviceLogin(string targetUrl = null, long friendToJoinId = 0)
		{
			// Fast path: the client is authed and the master dropped less than 110 s ago (e.g. 40
			// s), so the stored host, port and IP are reused without a new guest login. While
			// lastDisconnectionTime is still MinValue, the elapsed time is huge and the guest
			// login runs.
			bool isReconnecting = AuthServer.Authed && (DateTime.Now - lastDisconnectionTime).TotalSeconds < 110; //110s
			
			if (isReconnecting)
			{
				MasterServerConnection.Connect(AuthServer.HostName, AuthServer.Port, AuthServer.IpAddress);
				Debug.LogWarning("Attempting Fast Reconnection!");
			}
			else
			{
				AuthServer.LoginGuest(friendToJoinId, targetUrl);
			}
		}

		public void FBLogin(string fbAuthToken, string targetUrl, long friendToJoinId = 0)
		{
			AuthServer.LoginFacebook (fbAuthToken, targetUrl, friendToJoinId);
		}

		public void SendPacket(Packet packet)
		{
			// Counted on every call, whichever branch below handles the packet.
			PacketsSent++;
			if (packet is MSPacket)
			{
				MasterServerConnection.SendPacket (packet);
			}
			else if (packet is TSPacket) 
			{
				UnityEngine.Debug.LogWarning("TS packets not supported");
			}
			else
			{
				UnityEngine.Debug.LogError ("Trying to send packet " + packet.GetType () + " which doesn't inherith neither ClientToTablePacket nor ClientToMasterPacket");
			}
		}

		public MasterServerConnection GetMasterServerConnection()
		{
			return MasterServerConnection;
		}

		/*
		 * Event Listeners
		 */

		private void RegisterEventListeners()
		{
			AuthServer.OnUpdateAvailable += () =>
                {
				    UnityEngine.Debug.Log("ED <- EventUpdateAvailable");
                    GlobalEventDispatcher.GED.BroadcastEvent(new EventUpdateAvailable());
                };
			AuthServer.OnForceUpdateRequired += () =>
				{
					GlobalEventDispatcher.GED.BroadcastEvent(new EventForceUpdateRequired());
				};

			AuthServer.OnAuthSuccess += OnLoginSuccess;
			AuthServer.OnAuthFailed += OnAuthFailed;
			MasterServerConnection.OnConnectedEvent += OnMasterConnected;
			MasterServerConnection.OnDisconnected += OnMasterDisconnected;
		}

		private void OnAuthFailed(string error, string details)
		{
			Debug.LogWarningFormat("OnAuthFailed : {0}, {1}", error, details);
			GlobalEventDispatcher.GED.BroadcastEvent(new EventAuthFailed(error, details));
		}

		/// <summary>
		/// Runs when the master server announces itself. It may request stream compression, then
		/// calls OnConnectedToMasterServer, sends the auth packet and finally stores the clock
		/// offset.
		/// </summary>
		[PacketListener]
		private void HandleMasterInit(SM_MASTER_SERVER_INIT packet) {
            Debug.Log("Reconnected, SM_MASTER_SERVER_INIT AccountId: " + AuthServer.AccountId + " AD_ID: " + MonoSingleton<AdjustInitializer>.Instance.AdId);
            
            if (MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.StreamCompression)
            {
                MasterServerConnection.SendPacket(new CM_ENABLE_STREAM_COMPRESSION());
            }

            if (OnConnectedToMasterServer != null)
            {
                OnConnectedToMasterServer();
            }

			CM_MASTER_AUTH auth = new CM_MASTER_AUTH ();
			auth.accountId = AuthServer.AccountId;
			auth.authToken = AuthServer.AuthToken;
			auth.deviceType = GetDeviceType();
			// Uses the same 110-second window as DeviceLogin, but is gated on a prior successful
			// master auth instead of AuthServer.Authed.
			auth.resumingGame = hasAuthedBefore && (DateTime.Now - lastDisconnectionTime).TotalSeconds < 110;
            auth.adKey = MonoSingleton<AdjustInitializer>.Instance.AdId;
            auth.clientVersion = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersion;
            auth.localTime = DateUtil.CurrentLocalEpocTimeMillis();
            auth.removedPushNotificationKey = string.Empty;
            auth.clientCommonVersion = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientCommonVersion;
            auth.source = MonoSingleton<ConfigService>.Instance.Config.AuthConfig.clientSource;

            MasterServerConnection.SendPacket ( auth );

			// serverTime is milliseconds since the Unix epoch. If local UTC is 30 s ahead of the
			// server, the stored difference is 30, truncated to whole seconds, and ServerTime
			// shifts back by 30 s.
			DateTime epoc = new DateTime (1970, 1, 1).AddMilliseconds (packet.serverTime);
			ServerTimeDiffInSec = (long)(DateTime.UtcNow - epoc).TotalSeconds;
		}

		[PacketListener]
		private void HandleMasterAuthResponse(SM_MASTER_AUTH_RESPONSE packet)
		{
			Debug.Log (string.Format ("[SM_MASTER_AUTH_RESPONSE] {0}", packet.authResponse));
			// SUCCESS marks the client loaded and sets hasAuthedBefore, which lets later auth
			// packets claim a resumed game.
			if (packet.authResponse == MasterAuthResponse.SUCCESS)
			{
                MasterServerConnection.OnClientFullyLoaded();
                hasAuthedBefore = true;
			}
			else if(packet.authResponse == MasterAuthResponse.NOT_ACTIVE)
			{
				MonoSingleton<LoginService>.Instance.Logout();
				MonoSingleton<LoginService>.Instance.Login();
			}
			else
            {
                MasterServerConnection.SetReconnectionBlocked (true);
                MonoSingleton<LoginService>.Instance.Logout();
                MonoSingleton<PopupManager>.Instance.ShowCantConnectPopup(String.Format ( SmartLocalization.LanguageManager.Instance.GetTextValue ("GenericPopup_ConnectionClosed"), packet.authResponse ));
			}
		}

		[PacketListener]
		private void OnConnectionClosed(SM_MASTER_CONNECTION_CLOSED packet)
		{
		    Debug.Log ("sm_master_connection_closed:" + packet.reason);
            // The first four reasons block reconnection, log out and schedule a new login through
            // the task manager with a 1000 delay argument. An account taken elsewhere logs in
            // again at once, without logging out or blocking. Any other reason blocks, logs out
            // and shows the reason in a popup.
            switch (packet.reason)
            {
			    case ConnectionCloseReason.NOT_AUTHED:
                case ConnectionCloseReason.END_OF_HANDLING:
                case ConnectionCloseReason.ERROR:
                case ConnectionCloseReason.ENCRYPTION_ERROR:
				    Debug.Log ("#auth Retry login in a bit");
                    MasterServerConnection.SetReconnectionBlocked(true);
                    MonoSingleton<LoginService>.Instance.Logout();
				    MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
				    {
					    MonoSingleton<LoginService>.Instance.Login();
				    }, 1000);
                    break;
				case ConnectionCloseReason.SOMEBODY_LOGGED_IN_ON_ACC:
					Debug.LogWarning ("Already logged in error!");
					MonoSingleton<LoginService>.Instance.Login ();
					break;
                default:
                    MasterServerConnection.SetReconnectionBlocked(true);
                    MonoSingleton<LoginService>.Instance.Logout();
                    MonoSingleton<PopupManager>.Instance.ShowCantConnectPopup(String.Format ( SmartLocalization.LanguageManager.Instance.GetTextValue ("GenericPopup_AuthError"), packet.reason ));
                    break;
			}
		}

		/// <summary>
		/// Unsubscribes itself once LOGGED_IN arrives, so loading completes once per subscription.
		/// </summary>
		private void OnLoggedIn(LoginService.LoginState state)
		{
			if(state == LoginService.LoginState.LOGGED_IN)
			{
				Singleton<LoadingController>.Instance.LoadCompleted();
				MonoSingleton<LoginService>.Instance.OnLoginStateUpdated -= OnLoggedIn;
			}
		}

		/// <summary>
		/// With clearAuthData false, auth and connection data are kept and only the connection is
		/// closed.
		/// </summary>
		public void Disconnect(bool clearAuthData = true)
		{
			Debug.Log ("#auth clearing auth: " + clearAuthData + " and disconnecting!");
			if(clearAuthData)
			{
				AuthServer.ClearData ();
				MasterServerConnection.Clear ();
			}
			MasterServerConnection.Disconnect ();
		}

		/// <summary>
		/// Any platform the helpers don't report as Android or iOS falls back to ANDROID.
		/// </summary>
		private DeviceType GetDeviceType() 
		{
			if (PlatformHelper.IsAndroidPlayer()) {
				return DeviceType.ANDROID;
			} 
			else if (PlatformHelper.IsIosPlayer())
			{
                return DeviceType.IOS;
			}
			else
			{
			    UnityEngine.Debug.Log("Unsupported platform - defaulting to android for authenticiation type");
				return DeviceType.ANDROID;
			}
		}

		/*
		 * Event Functions
		 */

		private void Fire(DispatchedEvent evt)
		{
			GlobalEventDispatcher.GED.BroadcastEvent(evt);
		}

		private void FireAsync(DispatchedEvent evt)
		{
			MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
				{
					GlobalEventDispatcher.GED.BroadcastEvent(evt);
				});
		}

		/// <summary>
		/// Any live connection is dropped first so the new one uses the fresh auth data. WebGL and
		/// websocket builds connect by a ws URL built from IP and port; other builds connect by
		/// host, port and IP.
		/// </summary>
		private void OnLoginSuccess()
		{
			if (MasterServerConnection.Connected)
			{
				MasterServerConnection.Disconnect ();
			}

            if (Application.platform == RuntimePlatform.WebGLPlayer
                || WebSocketWrapper.Instance.EnableWebSocket)
            {
                MasterServerConnection.Connect("ws://" + AuthServer.IpAddress + ":" + AuthServer.Port);
                
            }
            else
            {
				MasterServerConnection.Connect(AuthServer.HostName, AuthServer.Port, AuthServer.IpAddress);
            }
		}

		/// <summary>
		/// false means the connection attempt failed rather than a disconnect; both outcomes are
		/// broadcast through the task manager.
		/// </summary>
		private void OnMasterConnected(bool connected)
		{
			Debug.Log ("OnConnectedEvent [Master]: " + connected);
			if (connected)
			{
				FireAsync (new EventConnectedToMasterServer ());
			}
			else
			{
				FireAsync (new EventCouldntConnectToMasterServer ());
			}
		}

		/// <summary>
		/// Records the time that the 110-second windows measure from, then broadcasts
		/// synchronously.
		/// </summary>
		private void OnMasterDisconnected()
		{
            lastDisconnectionTime = DateTime.Now;
            Fire(new EventDisconnectedFromMasterServer());
		}
	}
}
