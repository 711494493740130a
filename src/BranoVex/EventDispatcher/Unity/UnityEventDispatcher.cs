/*
 * Turns four engine callbacks into GlobalEventDispatcher broadcasts, building a new event on each
 * call; the pause and focus events carry the flag the engine passed.
 */
using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using UnityEngine;

namespace BranoVex.EventDispatcher.Unity
{
    /// <summary>
    /// Passes Unity's fixed update, pause, focus and quit calls to GlobalEventDispatcher as events.
    /// </summary>
    public class UnityEventDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Runs once per physics step, so UnityFixedUpdateEvent listeners run at the fixed-step
        /// rate.
        /// </summary>
        private void FixedUpdate()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityFixedUpdateEvent());
        }

        private void OnApplicationPause(bool isPaused)
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityApplicationPauseEvent { IsPaused = isPaused });
        }

        private void OnApplicationFocus(bool isFocused)
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityApplicationFocusEvent { IsFocused = isFocused });
        }

        private void OnApplicationQuit()
        {
            GlobalEventDispatcher.GED.BroadcastEvent(new UnityApplicationQuitEvent());
        }
    }
}
