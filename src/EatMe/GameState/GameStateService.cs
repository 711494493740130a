/*
 * Tracks the client's game state, which starts as OFFLINE, and applies the matching screen
 * settings whenever it changes: canvas render mode, screen sleep timeout and the disconnection
 * popup. Changes come from two sources: SM_GAME_STATE packets from the server, and global events
 * (app pause, focus loss, connection or auth failure, disconnection) that all force OFFLINE.
 * SetState is the single entry point and acts only on an actual change, after which it raises
 * OnGameStateUpdated for subscribers such as the purchase service. OnInitialized must run while an
 * object tagged "Canvas" exists, because every later canvas switch uses the cached reference.
 */
using System;
using BranoVex.EventDispatcher;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Enums;
using EatMe.Popup;
using BranoVex.Network;
using EatMe.Scripts.Util;
using BranoVex.Network.Event;
using SmartLocalization;
using Calleza.Packets;
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameState
{
	public class GameStateService : Singleton<GameStateService>
	{
		/// <summary>
		/// Raised after the side effects of a change have been applied, with the new state, and
		/// only when the state actually differed.
		/// </summary>
		public event Action<Calleza.Enums.GameState> OnGameStateUpdated;

        public Calleza.Enums.GameState CurrentState { get; private set; }

        private bool showingInternetNotAvailablePopup;

        private Canvas mainCanvas;

		protected override void OnInitialized ()
		{
			// Because the state starts as OFFLINE, an initial OFFLINE report causes no change, so
			// no disconnection popup appears at startup.
			CurrentState = Calleza.Enums.GameState.OFFLINE;

            // Needs an active object tagged "Canvas" that has a Canvas component; if the lookup
            // returns null, the GetComponent call throws and initialization stops.
            mainCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();

            // These two calls route the [EventListener] and [PacketListener] methods below to this
            // instance; without them, no state change ever arrives.
            GlobalEventDispatcher.GED.AddEventListener (this);
            Server.INSTANCE.RegisterPacketListeners(this);
		}

        [EventListener]
        private void OnApplicationPaused(UnityApplicationPauseEvent pause)
        {
            // In the editor with WebSocket enabled, pause is ignored and focus loss is handled by
            // OnApplicationFocus instead.
            if (Application.isEditor && WebSocketWrapper.Instance.EnableWebSocket)
                return;

            if (pause.IsPaused)
            {
                SetState(Calleza.Enums.GameState.OFFLINE);
            }
        }

        [EventListener]
        private void OnApplicationFocus(UnityApplicationFocusEvent focus)
        {
            // Focus loss counts as going offline only on WebGL, or in the editor with WebSocket
            // enabled; elsewhere, pause drives OFFLINE.
            if (Application.platform == RuntimePlatform.WebGLPlayer ||
                (Application.isEditor && WebSocketWrapper.Instance.EnableWebSocket))
            {
                if (!focus.IsFocused)
                    SetState(Calleza.Enums.GameState.OFFLINE);
            }
        }

		private void SetState (Calleza.Enums.GameState newState)
		{
			// Setting the same state again does nothing, so repeated OFFLINE reports show no
			// duplicate popups or events.
			if (CurrentState != newState) {

				CurrentState = newState;

				switch(newState) {

                    case Calleza.Enums.GameState.OFFLINE:
                        // While offline, the screen is kept awake and the disconnection popup is
                        // shown; the canvas mode is left as it was.
                        Screen.sleepTimeout = SleepTimeout.NeverSleep;
                        PopupManager.Instance.ShowDisconnectionPopup ();
                        break;
					case Calleza.Enums.GameState.LOBBY:
                        // The lobby renders the canvas in camera space and restores the system
                        // sleep setting; JOINED_LOBBY is sent on each entry into LOBBY from
                        // another state.
                        mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
						Screen.sleepTimeout = SleepTimeout.SystemSetting;
						PopupManager.Instance.HideDisconnectionPopup ();
                            Singleton<EatMe.Analytics.AnalyticsService>.Instance.SendClientAnalyticEvent(Calleza.Enums.ClientAnalyticEvent.JOINED_LOBBY);

					break;
					case Calleza.Enums.GameState.TABLE:
                        // At a table the canvas is an overlay and the screen never sleeps.
                        mainCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
						PopupManager.Instance.HideDisconnectionPopup ();
					break;
				}

				if (OnGameStateUpdated != null) {
					OnGameStateUpdated (CurrentState);
				}

				Debug.Log ("Updated game state: " + newState);
			}
		}

		private void TryDisableConnectionErrorPopup()
		{
			PopupManager.Instance.HideDisconnectionPopup ();
		}

		[PacketListener()]
		private void OnReceivedGameStateUpdate(SM_GAME_STATE packet)
		{
			SetState (packet.gameState);
        }

        [EventListener]
        private void OnConnectedToMasterServer(EventConnectedToMasterServer evt)
        {
            Debug.Log("conneected to master ");
        }

        [EventListener]
        private void OnEventMasterServerReconnectionGaveUp (EventMasterServerReconnectionGaveUp evt)
        {
            Debug.Log("#popup EventMasterServerReconnectionGaveUp connection gave up");
            // Giving up on reconnection and failing auth share the same handling: go OFFLINE and
            // show the can't-connect message.
            OnConnectionGaveUp ();
        }

        [EventListener]
        private void OnEventAuthFailed(EventAuthFailed evt)
        {
            Debug.Log("#popup OnEventCouldConnectToAuth connection gave up");
            OnConnectionGaveUp();
        }

        private void OnConnectionGaveUp()
        {
            // SetState shows the disconnection popup only if the state actually changed; the
            // can't-connect popup below is shown on every call.
            SetState(Calleza.Enums.GameState.OFFLINE);
            PopupManager.Instance.ShowCantConnectPopup (LanguageManager.Instance.GetTextValue ("GenericPopup_CantConnectMessage"));
        }

        [EventListener]
        private void OnEventCouldntConnectToMasterServer(EventCouldntConnectToMasterServer evt)
        {
            // A failed connection attempt or a disconnect only forces OFFLINE, with no
            // can't-connect popup.
            SetState(Calleza.Enums.GameState.OFFLINE);
        }

        [EventListener]
        private void OnDisconnectedFromMasterServer(EventDisconnectedFromMasterServer evt)
        {
            SetState(Calleza.Enums.GameState.OFFLINE);
        }

        public void ChangeCanvasRenderModeToCamera()
        {
            // Changes the render mode without changing state; the next TABLE transition sets it
            // back to overlay.
            mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
    }
}
