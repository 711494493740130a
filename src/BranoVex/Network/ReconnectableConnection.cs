/*
 * Keeps a server connection alive by polling the base connection state every fixed update, turning
 * each connect or disconnect edge into cached flags and starting a reconnection loop when the link
 * is lost. The loop runs as a repeatable task about once per second until the base reports
 * connected, reconnection is blocked or the game pauses. It gives up ten seconds after the last
 * recorded disconnection time. Pause and focus events drop the connection while paused and
 * reconnect on resume. WebGL builds, and editor builds using websockets, are driven by focus
 * rather than pause.
 */
using UnityEngine;
using System;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.EventDispatcher;
using BranoVex.Util;
using BranoVex.Network.Event;
using BranoVex.Network.Packets;
using BranoVex.Network.Datagram;
using BranoVex.Auth;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Network
{
    public abstract class ReconnectableConnection : ConnectionImpl
    {
        private const int ATTEMPT_TO_RECONNECT_TIMEOUT_MS = 1000;
        private const bool CAN_GIVE_UP_RECONNECTION = true;
        /// <summary>
        /// Seconds of realtimeSinceStartup allowed after disconnectionTime: with disconnectionTime
        /// at 100.0, ShouldGiveUpReconnection turns true once Now() passes 110.0.
        /// </summary>
        private const int RECONNECTION_GIVE_UP_TIME = 10;

        /// <summary>
        /// Set on the first detected connection and cleared on quit; until it is set, OnPaused
        /// ignores both pause and resume.
        /// </summary>
        private bool initialized;
        private bool paused;
        /// <summary>
        /// Cached copy of base.Connected as of the last fixed update; comparing the two reveals
        /// connect and disconnect edges.
        /// </summary>
        private bool connected;
        /// <summary>
        /// True while the repeatable reconnection task should keep running; ReconnectionTask
        /// recomputes it on every tick.
        /// </summary>
        private bool isReconnecting;
        private bool isUpdatingServer;

        private RepeatableTask reconnectingTask;
        private float disconnectionTime;
        /// <summary>
        /// Reachability at the moment the last attempt was launched, used to restart an attempt
        /// that began while offline.
        /// </summary>
        private bool internetReachableOnPreviousReconnectionTry;

        public bool IsReconnectBlocked { get; private set; }

        protected event Action OnReconnectionGaveUp;
        public event Action OnJustDisconnectedEvent;
        public event Action OnReconnectionEvent;

        protected ReconnectableConnection(IProtocol protocol, IPacketFactory packetFactory, SocketProvider socketProvider, string connectionName)
            : base(protocol, packetFactory, socketProvider, connectionName)
        {
            // The lambda parameter shadows the field; false means the base failed to connect, and
            // a retry loop is queued through the task manager unless one is already running or the
            // game is paused.
            OnConnected += (connected) =>
            {
                if (!connected && !paused && !isReconnecting)
                {
                    MonoSingleton<UnityTaskManager>.Instance.AddTask(TryToReconnect);
                }
            };
        }

        /// <summary>
        /// Blocking only sets the flag, which stops the running loop on its next tick; unblocking
        /// while disconnected restarts the give-up window and the loop at once.
        /// </summary>
        public void SetReconnectionBlocked(bool blocked)
        {
            Debug.Log("#auth SetReconnectionBlocked:"+blocked);

            IsReconnectBlocked = blocked;
            if (blocked == false && !Connected && !isUpdatingServer)
            {
                UpdateDisconnectionTime();
                TryToReconnect();
            }
        }

        public void FocusOnWindowTab(bool focus)
        {
            OnPaused(!focus);
        }

        [EventListener]
        private void OnApplicationPause(UnityApplicationPauseEvent pausedEvent)
        {
            // Native builds react to pause; WebGL and editor websocket builds return here and rely
            // on focus changes instead.
            if (Application.platform == RuntimePlatform.WebGLPlayer
                || (Application.isEditor && WebSocketWrapper.Instance.EnableWebSocket))
            {
                return;
            }
            
            OnPaused(pausedEvent.IsPaused);
        }

        [EventListener]
        private void OnApplicationFocus(UnityApplicationFocusEvent focusEvent)
        {
            // in editor needs some focus event to trigger things
            if (Application.platform == RuntimePlatform.WebGLPlayer
                || (Application.isEditor && WebSocketWrapper.Instance.EnableWebSocket))
            {
                OnPaused(!focusEvent.IsFocused);
            }
        }

        /// <summary>
        /// Pausing cancels any pending reconnection task and drops the connection, clearing both
        /// flags so neither the OnConnected handler nor the loop retries. Resuming resets the
        /// give-up window first, so time spent paused doesn't count toward it.
        /// </summary>
        private void OnPaused(bool paused)
        {
            if (!initialized)
            {
                return;
            }

            this.paused = paused;

            if (paused)
            {
                if (connected || isReconnecting)
                {
                    if (reconnectingTask != null)
                    {
                        reconnectingTask.Cancel();
                        reconnectingTask = null;
                    }

                    Debug.Log("Game paused. Disconnecting from server: " + ConnectionName);
                    connected = false;
                    isReconnecting = false;
                    base.Disconnect();
                }
            }
            else
            {
                UpdateDisconnectionTime();

                // WebGL resumes by showing the disconnection popup, resetting the ping timestamp
                // and logging in again, instead of running the reconnection loop.
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    MonoSingleton<EatMe.Popup.PopupManager>.Instance.ShowDisconnectionPopup();
                    MonoSingleton<EatMe.PingPong.PingPongService>.Instance.lastSentPingTime = DateTime.Now;
                    MonoSingleton<LoginService>.Instance.Login();
                    return;
                }

                TryToReconnect();
            }
        }

        [EventListener]
        private void OnApplicationQuit(UnityApplicationQuitEvent quitEvent)
        {
            if (connected)
            {
                // Clearing initialized turns later pause or focus events into no-ops during
                // shutdown.
                initialized = false;
                connected = false;
                base.Disconnect();
            }
        }

        [EventListener]
        private void OnFixedUpdate(UnityFixedUpdateEvent fixedUpdateEvent)
        {
            // While paused, the connection was dropped on purpose, so edge detection is skipped
            // and the drop isn't treated as a loss.
            if (paused)
            {
                return;
            }

            DetectDisconnection();
        }

        /*
         * Disconnection Detection
         */

        private void DetectDisconnection()
        {
            // After one edge updates the connected field, the other check can't also match in the
            // same call.
            if (JustConnected())
            {
                OnJustConnected();
            }
            if (JustDisconnected())
            {
                OnJustDisconnected();
            }
        }

        private bool JustConnected()
        {
            return !connected && base.Connected;
        }

        private void OnJustConnected()
        {
            initialized = true;
            connected = true;
            IsReconnectBlocked = false;
        }

        private bool JustDisconnected()
        {
            return connected && !base.Connected;
        }

        /// <summary>
        /// The order matters here. The base is disconnected and the give-up window reset first,
        /// then queued packets are forced to run and listeners are notified. Only then does the
        /// loop start, and only if reconnection isn't blocked, no server update is in progress and
        /// a connection was made before.
        /// </summary>
        private void OnJustDisconnected()
        {
            connected = false;
            base.Disconnect();

            UpdateDisconnectionTime();

            Debug.Log("Detected disconnection [" + ConnectionName+"] step 1 running packets");
            GlobalEventDispatcher.GED.BroadcastEvent (new EventForcePacketExecution ());

            Debug.Log("Detected disconnection [" + ConnectionName+"] step 2, checking for reconnectionPopup.");
            OnJustDisconnectedEvent.Invoke();

            if (IsReconnectBlocked == false && isUpdatingServer == false && HasConnectedBefore)
            {
                TryToReconnect();
            }
        }

        /*
         * Reconnection
         */

        private void TryToReconnect()
        {
            // A second call while the loop runs only logs, so at most one repeatable task exists
            // per loop.
            if (isReconnecting)
            {
                Debug.Log("Reconnection [" + ConnectionName + "] task is currently running");
            }
            else
            {
                Debug.Log("Starting [" + ConnectionName + "] Reconnection Loop");
                // Repeats every 1s until reconnection is succeed
                isReconnecting = true;
                // Starting from false means that, on the first tick, a pending attempt is dropped
                // and relaunched if the network is reachable.
                internetReachableOnPreviousReconnectionTry = false;
                reconnectingTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(ReconnectionTask, ATTEMPT_TO_RECONNECT_TIMEOUT_MS, true);
                OnReconnectionEvent.Invoke();
            }
        }

        // Returns true if task should be repeated
        private bool ReconnectionTask()
        {
            // The loop stops as soon as the base is connected, reconnection is blocked or the game
            // is paused.
            isReconnecting = !Connected && !IsReconnectBlocked && !paused;
            Debug.Log("#auth Reconnection connected:"+Connected+" blocked:"+IsReconnectBlocked+" paused:"+paused);
            // Giving up abandons any pending attempt and raises OnReconnectionGaveUp; the false
            // return value then ends the task.
            if (isReconnecting && ShouldGiveUpReconnection())
            {
                Debug.Log("isReconnecting: " + isReconnecting + " ShouldGiveUpReconnection");
                isReconnecting = false;
                if (Connecting)
                {
                    Disconnect();
                }
                Debug.Log("Reconnection gave up!");
                OnReconnectionGaveUp.Invoke();
            }
            else if (internetReachableOnPreviousReconnectionTry == false && NetworkHelper.HasInternetReachability && isReconnecting && !Connected && Connecting)
            {
                Disconnect();
            }

            // A new attempt starts only when none is pending and an endpoint was used before; the
            // reachability at launch is stored for the check above.
            if (isReconnecting && !Connecting && HasConnectedBefore)
            {
                internetReachableOnPreviousReconnectionTry = NetworkHelper.HasInternetReachability;
                ConnectToLastEndPoint();
            }

            return isReconnecting;
        }

        /*
         * Disconnection Time Tracking
         */

        private void UpdateDisconnectionTime()
        {
            disconnectionTime = Now();
        }

        private float Now()
        {
            // Unscaled real time, so Time.timeScale doesn't stretch or shrink the give-up window.
            return Time.realtimeSinceStartup;
        }

        private bool ShouldGiveUpReconnection()
        {
            return CAN_GIVE_UP_RECONNECTION && ((disconnectionTime + RECONNECTION_GIVE_UP_TIME) < Now());
        }
    }
}
