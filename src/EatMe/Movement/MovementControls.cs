/*
 * Turns joystick or tap input into movement requests for the local character on each frame while
 * the player is alive. Update first refreshes lastMovementDirection from the active control: the
 * stick position, or a unit vector from the screen center toward the position that TapControls
 * supplies. It then sends that direction to WorldService, a zero direction as a stop and anything
 * else as a point on a circle around the camera, built by LineCircleIntersection. The active
 * control comes from config, except on WebGL where tap is forced, and game state changes show or
 * hide the joystick. In joystick mode, clicks also give a single-tap egg request or a double-tap
 * split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EatMe.Character;
using EatMe.UI.Game;
using Calleza.Enums;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Scripts.Util;
using EatMe.Util;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;
using EventSystems = UnityEngine.EventSystems;

namespace EatMe.Movement
{
    public class MovementControls : MonoSingleton<MovementControls>, EventSystems.IPointerClickHandler
    {
        /// <summary>
        /// When center is tapped and holding UltimateJoystick, character position does not move
        /// Fixing bug: stop at center.
        /// </summary>
        const float WAIT_TIME_TO_STOP = 0.5f;

        #region members
        /// <summary>
        /// Looked up in Awake as the first child of the object tagged Joystick; the members that
        /// use it rely on Awake having run.
        /// </summary>
        UltimateJoystick joystick;

        /// <summary>
        /// This is used to send movement updates when the touch (most likely player) is at rest
        /// </summary>
        Vector2 lastMovementDirection = Vector2.zero;

        /// <summary>
        /// This is used to move the character closer to the tap.
        /// CharacterController will use this position and spit out the direction for the server
        /// </summary>
        Vector2 lastTouchPosition = Vector2.zero;

        // variable for handling double tap and single tap
        Coroutine singleTap;
        /// <summary>
        /// Set on the first click and cleared on a double tap; it is only read to log the gap
        /// between the two clicks.
        /// </summary>
        DateTime lastClickTime = DateTime.MinValue;

        TapControls tapControls;

        Transform myPlayer { get { return MonoSingleton<CharacterManager>.Instance.MyCharacterController.gameObject.transform; } }
        #endregion

        #region Web port variables:
        Vector2 touchPosition = Vector2.zero;
        Vector3 centerToRayStart = Vector3.zero;

        /// <summary>
        /// Reused by LineCircleIntersection, which clears and refills it on each call and returns
        /// its first entry.
        /// </summary>
        readonly List<Vector3> hitPoints = new List<Vector3>();

        // in order to counter the case where character stops moving due to player tapping one spot
        private DateTime requestStopTime = DateTime.MinValue;
        #endregion

        public override void Disable()
        {
            base.Disable();
            // Hides the joystick so it no longer shows or takes input once the controls are
            // disabled.
            joystick.gameObject.SetActive(false);
        }

        public override void Enable()
        {
            base.Enable();
            // Activates the joystick or tap object for the current mode, then clears any stored
            // direction so the character does not resume an old heading.
            UpdateControlObjects(Application.platform == RuntimePlatform.WebGLPlayer ? MovementType.TAP : GetCurrentMovementType());
            ResetControl();
        }

        protected void Awake()
        {
            joystick = GameObject.FindGameObjectWithTag(Tags.Joystick).transform.GetChild(0).GetComponent<UltimateJoystick>();
            joystick.gameObject.SetActive(false);
            tapControls = FindObjectOfType<TapControls>();
            // Releasing the stick runs OnPointerUp, which can turn a short center tap into a stop.
            joystick.OnPointerUpEvent += OnPointerUp;

            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                // Computed once, with integer division: a 1081-pixel-wide screen gives x = 540. On
                // WebGL it stays Vector2.zero, because FollowMouse in TapControls already reports
                // positions relative to the screen center.
                screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
            }
        }

        void Start()
        {
            Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }

        void OnDestroy()
        {
            Singleton<GameStateService>.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }

        /// <summary>
        /// Leaving play (LOBBY or OFFLINE) hides the joystick, and entering TABLE reactivates the
        /// control chosen in config. Any other state leaves the objects as they are.
        /// </summary>
        void OnGameStateUpdated(Calleza.Enums.GameState state)
        {
            switch (state)
            {
                case Calleza.Enums.GameState.LOBBY:
                    {
                        joystick.gameObject.SetActive(false);
                    }

                    break;

                case Calleza.Enums.GameState.OFFLINE:
                    {
                        joystick.gameObject.SetActive(false);
                    }
                    break;

                case Calleza.Enums.GameState.TABLE:
                    {
                        UpdateControlObjects(GetCurrentMovementType());
                    }
                    break;
            }
        }

        void Update()
        {
            // While the player is dead, input is neither read nor sent, and the stored direction
            // is kept until the next frame in which the player is alive.
            if (MonoSingleton<WorldService>.Instance.IsPlayerAlive)
            {
                UpdateCurrentMovementDirection();
                SendCurrentMovementDirection();
            }
        }

        #region public one time calls
        /// <summary>
        /// Clears the stored direction and touch position and recenters the joystick, so the next
        /// Update sends a stop until new input arrives. In joystick mode that stop goes out only
        /// after 0.5 s of zero direction.
        /// </summary>
        public void ResetControl()
        {
            lastTouchPosition = Vector2.zero;
            lastMovementDirection = Vector2.zero;
            lastClickTime = DateTime.MinValue;

            joystick.ResetPosition();
            joystick.touchBasedPositioning = !MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.FIXED_JOYSTICK);
        }
        #endregion

        private void UpdateCurrentMovementDirection()
        {
            switch (GetCurrentMovementType())
            {
                case MovementType.JOYSTICK:
                    UpdateJoystickDirection();
                    break;

                case MovementType.TAP:
                    UpdateTapDirection();
                    break;
            }
        }

        #region helper functions
        private void UpdateControlObjects(MovementType movement)
        {
            // For JOYSTICK or TAP exactly one of the two objects is active; any other movement
            // type hides both.
            joystick.gameObject.SetActive(movement == MovementType.JOYSTICK);
            tapControls.gameObject.SetActive(movement == MovementType.TAP);

            if (movement == MovementType.JOYSTICK)
                UpdateJoyStickPosition(GetButtonPositionType());
        }

        private void UpdateJoyStickPosition(ButtonPositionType position)
        {
            // The stick goes on the side opposite the configured button side: LEFT buttons put it
            // on the right, and every other value puts it on the left.
            joystick.anchor = position == ButtonPositionType.LEFT ? UltimateJoystick.Anchor.RIGHT : UltimateJoystick.Anchor.LEFT;
        }

        private void UpdateTapDirection()
        {
            touchPosition = tapControls.GetCurrentTouchPosition();

            // A zero position, meaning no touch or a touch in the dead zone, leaves
            // lastMovementDirection unchanged, so the character keeps its last heading.
            if (touchPosition != Vector2.zero)
            {
                if (Application.platform != RuntimePlatform.WebGLPlayer)
                    lastTouchPosition = Camera.main.ScreenToWorldPoint(touchPosition);

                lastMovementDirection = GetDirectionForMovement(touchPosition);

                if (Camera.main != null)
                {
                    lastTouchPosition = Camera.main.ScreenToWorldPoint(touchPosition);
                    lastMovementDirection = GetDirectionForMovement(touchPosition);

                }
            }

        }

        private Vector2 GetDirectionForMovement(Vector2 touchPos)
        {
            // Only the angle is kept, so the result is a unit vector. With screenCenter (400,
            // 300), a touch at (400, 500) gives atan2(200, 0) = 90 degrees and therefore (0, 1).
            float angle = Mathf.Atan2(touchPos.y - screenCenter.y, touchPos.x - screenCenter.x);
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        private Vector3 GetDirectionFromPlayer(Vector3 position)
        {
            return position - myPlayer.position;
        }

        private void UpdateJoystickDirection()
        {
            if (joystick.isPointerDown)
            {
                // A held stick resting exactly at its center counts as a center tap, which keeps
                // the previous direction. centerTapTime is refreshed on every such frame, so it
                // marks the last frame the stick sat centered.
                isCentreTap = joystick.JoystickPosition.Equals(Vector2.zero);
                lastMovementDirection = isCentreTap ? lastMovementDirection : joystick.JoystickPosition;

                if (isCentreTap)
                    centerTapTime = Time.time;
            }
            else
            {
                // After release, always-move keeps the last heading; otherwise the stick's own
                // position is taken, whether it is zero or not.
                lastMovementDirection = (IsAlwaysMoveOn() ? lastMovementDirection : joystick.JoystickPosition);
            }
        }

        void OnPointerUp()
        {
            // A release within 0.5 s of a centered frame turns the center tap into a stop, even
            // with always-move on, because the zero direction is then what always-move keeps.
            if(isCentreTap && Time.time - centerTapTime < WAIT_TIME_TO_STOP)
                lastMovementDirection = Vector2.zero;

        }

        private void SendCurrentMovementDirection()
        {

            switch (GetCurrentMovementType())
            {
                case MovementType.JOYSTICK:
                    {
                        // this is to work around UltimateJoystick not returning Vector2.zero when player
                        // moves their finger away from the joystick and moves again
                        if (lastMovementDirection == Vector2.zero)
                        {
                            // A zero direction is sent only once it has lasted 0.5 s. The first
                            // zero frame stamps requestStopTime, and later zero frames send a stop
                            // once the gap reaches 0.5 s. Any nonzero frame clears the stamp.
                            if (requestStopTime.Equals(DateTime.MinValue))
                                requestStopTime = DateTime.Now;
                            else if ((DateTime.Now - requestStopTime).TotalSeconds >= 0.5)
                                MonoSingleton<WorldService>.Instance.UpdateDirection(lastMovementDirection);
                        }
                        else
                        {
                            requestStopTime = DateTime.MinValue;
                            // A nonzero direction becomes a target point one circle radius away
                            // from the camera center along that direction.
                            MonoSingleton<WorldService>.Instance.UpdateMoveTowardPoint(GetPositionFromMoveDirection(lastMovementDirection));
                        }

                    }

                    break;

                case MovementType.TAP:
                    {
                        // Tap mode has no delay: a zero direction is sent as a stop at once.
                        if (lastMovementDirection == Vector2.zero)
                            MonoSingleton<WorldService>.Instance.UpdateDirection(lastMovementDirection);
                        else
                        {
                            MonoSingleton<WorldService>.Instance.UpdateMoveTowardPoint(GetPositionFromMoveDirection(lastMovementDirection));
                        }

                    }
                    break;
            }

        }
        private MovementType GetCurrentMovementType()
        {
            // WebGL always uses the tap controls, whatever the configured movement type.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                return MovementType.TAP;
            return MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS);
        }

        private bool IsAlwaysMoveOn()
        {
            return MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE);
        }

        private ButtonPositionType GetButtonPositionType()
        {
            return MonoSingleton<ConfigService>.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION);
        }

        private Vector2 GetPositionFromMoveDirection(Vector2 direction)
        {
            // LineCircleIntersection needs a nonzero direction, because a is its squared length
            // and is used as a divisor.
            if (!direction.Equals(Vector2.zero))
            {
                // The radius is the full camera height in world units, twice the orthographic
                // size.
                float cameraSize = Camera.main.orthographicSize * 2;
                Vector2 cameraPosition = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);
                return LineCircleIntersection (cameraPosition, cameraSize, direction);
            }
            return Vector2.zero;
        }
        #endregion

        /// <summary>
        /// Set by UpdateJoystickDirection and read by OnPointerUp to decide whether a release means
        /// stop.
        /// </summary>
        bool isCentreTap;
        Vector2 screenCenter;
        float centerTapTime;

        /// <summary>
        /// Scratch values for the quadratic in LineCircleIntersection, overwritten on each call.
        /// </summary>
        float a, b, c;
        float discriminant;
        float t1, t2;

        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            // Clicks are handled only in joystick mode.
            if(GetCurrentMovementType() == MovementType.JOYSTICK) 
            {
                Debug.Log("pointer click: " +  eventData.clickCount + " time: " + eventData.clickTime);
                // The first click starts a 0.35 s wait. A second click before the wait ends
                // cancels it and requests a split instead, so a double tap never also triggers the
                // single-tap action.
                if(singleTap == null) {
                    lastClickTime = DateTime.Now;
                    singleTap = StartCoroutine(StartSingleTap());
                } else {
                    StopCoroutine(singleTap);
                    singleTap = null;
                    Debug.LogWarning("Double tap! " + (DateTime.Now - lastClickTime).TotalMilliseconds);
                    lastClickTime = DateTime.MinValue;

                    MonoSingleton<WorldService>.Instance.RequestSplit();
                }
            }
        }

        IEnumerator StartSingleTap( ) 
        {
            yield return new WaitForSeconds(0.35f); 
            Debug.LogWarning("Single tap!");
            // Once the wait passes without a second click, an egg request is sent only if
            // WorldService reports it as valid. singleTap is then cleared so the next click starts
            // a new wait.
            if (MonoSingleton<WorldService>.Instance.IsValidPoopEggRequest())
            {
                MonoSingleton<WorldService>.Instance.RequestEggPoop();
            }

            singleTap = null;
        }


        private Vector2 LineCircleIntersection(Vector2 center, float radius, Vector2 directionRay)
        {
            // The ray starts at the circle's own center, so this difference is zero, which makes b
            // equal 0 and c equal minus the radius squared.
            centerToRayStart = center - center;

            a = Vector3.Dot(directionRay, directionRay);
            b = 2 * Vector3.Dot(centerToRayStart, directionRay);
            c = Vector3.Dot(centerToRayStart, centerToRayStart) - radius * radius;

            // Example: direction (3, 4) and radius 10 give a = 25 and c = -100, a discriminant
            // root of 100, t1 = -2 and t2 = 2. The point returned is center + (6, 8), exactly one
            // radius out.
            discriminant = b * b - 4 * a * c;
            discriminant = Mathf.Sqrt(discriminant);

            t1 = (-b - discriminant) / (2 * a);
            t2 = (-b + discriminant) / (2 * a);

            // Because the ray starts at the center, t1 is negative and t2 positive for any nonzero
            // direction and positive radius, so the else branch keeps the t2 point. A zero radius
            // makes both roots zero and takes this branch.
            if (t1 >= 0 && t2 >= 0)
            {
                hitPoints.Clear();
                hitPoints.Add(center + directionRay * t1);
                hitPoints.Add(center + directionRay * t2);
            }
            else
            {
                hitPoints.Clear();
                if (t1 >= 0)
                {
                    hitPoints.Add(center + directionRay * t1);
                }
                else if (t2 >= 0)
                {
                    hitPoints.Add(center + directionRay * t2);
                }
            }

            // When both roots qualify, the t1 point is returned, since t1 is never greater than
            // t2.
            return hitPoints[0];
        }

    }
}
