/*
 * Records where the player touches or points for tap movement, which MovementControls reads once
 * per frame through GetCurrentTouchPosition. On non-WebGL platforms, pointer down, drag and up
 * store the screen position, set to zero inside a 5-unit dead zone around the camera, and show a
 * click effect on down and up. On WebGL these handlers return early, and a coroutine started on
 * pointer enter tracks the mouse as offsets from the screen center instead. Touch events are
 * stored only while config selects TAP movement.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Util;
using UnityEngine;
using System.Collections;
using System;
using Debug = BranoVex.Util.Debug;
using EventSystems = UnityEngine.EventSystems;
namespace EatMe.Movement
{
    public class TapControls : MonoBehaviour, EventSystems.IPointerDownHandler, EventSystems.IPointerUpHandler, EventSystems.IDragHandler, EventSystems.IPointerEnterHandler, EventSystems.IPointerExitHandler
    {
        protected GameObject clickEffect;
        /// <summary>
        /// True between pointer down and pointer up; while it is false, each read of the position
        /// clears it.
        /// </summary>
        public bool isFollowingTouch = false;
        Coroutine followMouseCoroutine;
        protected Vector2 lastTouchPosition = Vector2.zero;

        protected virtual Camera mainCamera { get { return Camera.main; } }

        protected virtual void Awake()
        {
            clickEffect = transform.GetChild(0).gameObject;
            clickEffect.SetActive(true);
        }

        #region public calls

        public Vector2 GetCurrentTouchPosition()
        {
            // Once the touch has lifted, the last position is handed out one time and then reset
            // to zero.
            Vector2 touchPosition = lastTouchPosition;
            if(isFollowingTouch == false)
                lastTouchPosition = Vector2.zero;

            return touchPosition;
        }
        #endregion

        #region touch handling
        public void OnPointerDown(EventSystems.PointerEventData eventData)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                return;

            isFollowingTouch = true;

            ProcessTouch(eventData, true);
        }

        public void OnDrag(EventSystems.PointerEventData eventData)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                return;

            // Drag updates the position without replaying the click effect.
            ProcessTouch(eventData, false);
        }

        public void OnPointerUp(EventSystems.PointerEventData eventData)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                return;

            isFollowingTouch = false;

            // The release point is stored too, so the first read after lifting still sees it.
            ProcessTouch(eventData);
        }

        public void OnPointerEnter(EventSystems.PointerEventData eventData)
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer)
                return;

            followMouseCoroutine = StartCoroutine(FollowMouse());
        }

        public void OnPointerExit(EventSystems.PointerEventData eventData)
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer)
                return;

            StopCoroutine(followMouseCoroutine);
        }

        void ProcessTouch(EventSystems.PointerEventData eventData, bool showTouch = true)
        {
            if (GetCurrentMovementType() != MovementType.TAP)
            {
                return;
            }

            // Positions inside the dead zone are stored as zero, which MovementControls treats as
            // no new input.
            lastTouchPosition = IsPointTooCloseToCenter(eventData.position) ? Vector2.zero : eventData.position;

            if (showTouch)
            {
                // Restarts the effect, so a new touch cuts short the one still showing.
                StopAllCoroutines();
                StartCoroutine(ShowTouch(eventData.position));
            }

        }
        #endregion

        #region helper functions
        protected virtual MovementType GetCurrentMovementType()
        {
            return MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS);
        }

        protected bool IsPointTooCloseToCenter(Vector2 position)
        {
            if (mainCamera != null)
                return (mainCamera.transform.position - mainCamera.ScreenToWorldPoint(position)).magnitude <= 5f;
            else
            {
                Debug.LogWarning("TapControl.IsPointTooCloseToCenter() : main camera is null for somereason.");
                // With no camera, no point is treated as central.
                return false;
            }
        }

        protected IEnumerator ShowTouch(Vector2 screenPosition)
        {
            if (clickEffect != null && screenPosition != Vector2.zero)
            {
                clickEffect.transform.position = mainCamera.ScreenToWorldPoint(screenPosition);
                clickEffect.SetActive(true);
                yield return new WaitForSeconds(0.4f);
                clickEffect.SetActive(false);
            }
        }

        private IEnumerator FollowMouse()
        {
            while (true)
            {
                // The mouse position is scaled to -0.5..0.5 on each axis around the screen center:
                // on a 1920 x 1080 screen, (960, 270) gives (0, -0.25).
                Vector3 newPosition = new Vector3(Input.mousePosition.x / Screen.width - 0.5f, Input.mousePosition.y / Screen.height - 0.5f, 0);
                // The dead-zone test uses the raw screen position, not the scaled one.
                lastTouchPosition = IsPointTooCloseToCenter(Input.mousePosition) ? Vector3.zero : newPosition;
                yield return null;
            }
        }
        #endregion
    }
}
