/*
 * Drives the orthographic world camera for whichever character it follows. Each LateUpdate,
 * RefreshCamera rebuilds the ProCamera2D target list from all split pieces of the followed owner
 * and eases the orthographic size toward a value derived from food eaten and split count. When
 * pieces disappear, a task ramps ProCamera2D's follow smoothness down over time. ShakeCamera
 * starts a timed jitter: Update counts the time down and LateUpdate moves the transform. Game
 * state events unfollow and hide the camera object in LOBBY and show it in TABLE, and
 * ZoomInAboutToDie switches the vignette and bloom effects between preset strengths and zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Character;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Packets;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Com.LuisPedroFonseca.ProCamera2D;
using CharacterController = EatMe.Character.CharacterController;
using Debug = BranoVex.Util.Debug;

namespace EatMe.CameraSystem
{
    [RequireComponent(typeof(Camera))]
    public class ControllerCamera : MonoSingleton<ControllerCamera>
    {
        const float cameraFollowSpeed = 0;
        const float CamDepthZ = -10;

        private bool aboutToDie;
        private Camera myCamera;
        private float camSizeDamp;
        private Vector3 position;
        /// <summary>
        /// Public, but FollowCharacter and UnfollowCharacter set it; everything else only reads it,
        /// and RefreshCamera acts only while it is alive.
        /// </summary>
        public CharacterController followingCharacter;
        private float targetSize;
        private int foodCount;
        private float newCameraSize;
        private IEnumerable<CharacterController> myCharacters;
        private Vector3 originalCameraPosition;
        private float runTime;
        private float quakeAmt;
        /// <summary>
        /// Not read by any code in this class.
        /// </summary>
        public MonoBehaviour[] ComponentsToEnableOnFollow;
        private VignetteAndChromaticAberration vignetteAndChromaticAberration;
        private BloomOptimized bloomOptimized;
        public Action OnFollowCharacter = null;
        ProCamera2D proCamera2D;
        private static readonly Vector3 DefaultCameraPosition = new Vector3(0, 0, CamDepthZ);
        /// <summary>
        /// Target count from the previous UpdateCameraPosition call. It starts at 0, so the first
        /// follow never triggers the smoothing ramp.
        /// </summary>
        private int lastCameraFollowTargetCount;

        RepeatableTask smoothCameraTask;
        float smoothTimer;

        /// <summary>
        /// Target for the shake lerp: originalCameraPosition offset by 1 or -1 on x and y.
        /// </summary>
        private Vector3 shakePosition;
        private float xMin;
        private float yMin;
        private float xMax;
        private float yMax;

        SettingsData settingsData
        {
            get
            {
                return GameDataContainer.SettingsData;
            }
        }

        public float CurrentCameraSize
        {
            get { return myCamera.orthographicSize; }
        }

        public Camera GameCamera
        {
            get { return myCamera; }
        }

        public bool IsShaking
        {
            get;
            private set;
        }

        bool IsVibrationEnabled    // #camera
        {
            get {
                return MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_VIBRATION);
            }
        }

        /// <summary>
        /// The effect components must exist on this object, because they are written to straight
        /// away. Their strengths start at zero so nothing shows until ZoomInAboutToDie(true), and
        /// they are enabled only on iPhone builds.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            proCamera2D = GetComponent<ProCamera2D>();

            bloomOptimized = GetComponent<BloomOptimized>();
            vignetteAndChromaticAberration = GetComponent<VignetteAndChromaticAberration>();
            vignetteAndChromaticAberration.intensity = 0;
            vignetteAndChromaticAberration.blur = 0;
            vignetteAndChromaticAberration.blurSpread = 0;
            vignetteAndChromaticAberration.chromaticAberration = 0;


            bloomOptimized.intensity = 0;
            bloomOptimized.blurSize = 0;
            bloomOptimized.blurIterations = 0;

            vignetteAndChromaticAberration.enabled = Application.platform == RuntimePlatform.IPhonePlayer;
            bloomOptimized.enabled = Application.platform == RuntimePlatform.IPhonePlayer;
        }


        /// <summary>
        /// Compares by EaterId, not by reference, so a different controller object with the same id
        /// counts as followed. If either side is null the result is false.
        /// </summary>
        public bool IsFollowoingCharacter(CharacterController controller)
        {
            return controller != null && followingCharacter != null && controller.EaterId == followingCharacter.EaterId;
        }

        /// <summary>
        /// A null argument is ignored and leaves the current target as it was. The new target is
        /// applied at once through RefreshCamera, and then any death zoom flag is cleared before
        /// listeners are told.
        /// </summary>
        public void FollowCharacter(CharacterController character)
        {
            if (character != null)
            {
                followingCharacter = character;
                IsShaking = false;

                RefreshCamera();

                aboutToDie = false;

                if (OnFollowCharacter != null)
                {
                    OnFollowCharacter();
                }
             
            }
        }

        /// <summary>
        /// Clears the targets and resets targetSize to the default, but does not touch
        /// orthographicSize. Only a later UpdateCameraSize eases the size, and that runs only when
        /// a live character is followed again.
        /// </summary>
        public void UnfollowCharacter()
        {
            if (followingCharacter != null)
            {
                proCamera2D.RemoveAllCameraTargets(0);

                followingCharacter = null;

                targetSize = settingsData.DefaultCamSize;
            }
        }

        Vector3 velocity = Vector3.zero;
        Vector3 myCamPosition = Vector3.zero;
        float stopTime = 1.25f;

        bool ShowDeathEffect = true;

        /// <summary>
        /// status true applies fixed values, for example vignette intensity 5, chromatic aberration
        /// 20 and bloom blur size 5.5. status false sets every value back to the zero state from
        /// Awake. Whether anything shows also depends on the components being enabled in Awake.
        /// </summary>
        public void ZoomInAboutToDie(bool status)
        {
            aboutToDie = status;

            if(ShowDeathEffect)
            {
                vignetteAndChromaticAberration.intensity = status ? 5 : 0;
                vignetteAndChromaticAberration.blur = status ? 2 : 0;
                vignetteAndChromaticAberration.blurSpread = status ? 1.2f : 0;
                vignetteAndChromaticAberration.chromaticAberration = status ? 20 : 0;

                bloomOptimized.intensity = status ? 0.45f : 0;
                bloomOptimized.blurSize = status ? 5.5f : 0;
                bloomOptimized.blurIterations = status ? 3 : 0;
            }
        }

        /// <summary>
        /// Does nothing unless the followed character exists and IsAlive. Size is updated before
        /// position, and both read CharacterManager by the followed character's OwnerId.
        /// </summary>
        public void RefreshCamera()
        {
            if (IsFollowingActivePlayer())
            {
                UpdateCameraSize();
                UpdateCameraPosition();
            }
           
        }

        /// <summary>
        /// shakeDuration is in milliseconds: 1250 becomes stopTime 1.25 s. The shake jitters around
        /// the transform position at the moment of this call, and a new call restarts the timer
        /// from zero.
        /// </summary>
        public void ShakeCamera(float shakeDuration)
        {

            originalCameraPosition = transform.position;
            runTime = 0.0f;
            stopTime = shakeDuration / 1000f;
            IsShaking = true;

            Debug.Log("#camera IsVibrationEnabled : " + IsVibrationEnabled);

            if (IsVibrationEnabled)     // #camera vibration
            {
                Handheld.Vibrate();
            }
        }

        private void Start()
        {
            // myCamera is set only here, so GameCamera, CurrentCameraSize and camera sizing need
            // Start to have run first.
            myCamera = GetComponent<Camera>();

            Singleton<GameStateService>.Instance.OnGameStateUpdated += OnStateUpdated;
        }


        /// <summary>
        /// Counts the shake down. LateUpdate then applies the jitter only while IsShaking is still
        /// true.
        /// </summary>
        private void Update()
        {
            if (IsShaking)
            {
                runTime += Time.deltaTime;
                if (runTime >= stopTime)
                {
                    IsShaking = false;
                }
            }


        }

        private void OnDestroy()
        {
            Singleton<GameStateService>.Instance.OnGameStateUpdated -= OnStateUpdated;
        }

        private void LateUpdate()
        {
            RefreshCamera();

            // Pressing B starts a 1250 ms shake.
            if(Input.GetKeyDown(KeyCode.B))
            {
                ShakeCamera(1250);
            }

            if (IsShaking)
            {
                // Because of operator precedence the ternary takes the whole product, so
                // shakePosition moves 1 or -1 from the original on each axis; quakeAmt only feeds
                // the parity test.
                quakeAmt = UnityEngine.Random.Range(800, 1000);
                shakePosition = originalCameraPosition;
                shakePosition.x += quakeAmt * UnityEngine.Random.Range(0, 1000) % 2 == 0 ? 1 : -1;
                shakePosition.y += quakeAmt * UnityEngine.Random.Range(0, 1000) % 2 == 0 ? 1 : -1;
                // Each frame the transform moves deltaTime*8 of the way toward the jitter point,
                // about 0.13 at 60 fps. This runs after RefreshCamera in the same LateUpdate, and
                // z is left unchanged.
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, 
                    shakePosition.x, 
                    Time.deltaTime * 8.0f), 
                    Mathf.Lerp(transform.position.y, 
                        shakePosition.y, 
                        Time.deltaTime * 8.0f), 
                    transform.position.z);
            }
        }

        /// <summary>
        /// Starting follow smoothness for the ramp in ActiveProCamera2DSmooth.
        /// </summary>
        public float ProCamera2DSmoothless = 0.15f;
        /// <summary>
        /// Length in seconds of the ramp in ActiveProCamera2DSmooth.
        /// </summary>
        public float ProCamera2DSmoothTime = 0.5f;

        /// <summary>
        /// Any running ramp is cancelled first, so the ramp restarts at full smoothness and two
        /// tasks never write the values at once.
        /// </summary>
        void ActiveProCamera2DSmooth()
        {
            if(smoothCameraTask != null)
            {
                smoothCameraTask.Cancel();
                smoothCameraTask = null;
            }
            smoothTimer = 0;
            proCamera2D.HorizontalFollowSmoothness = ProCamera2DSmoothless;
            proCamera2D.VerticalFollowSmoothness = ProCamera2DSmoothless;

            // The smoothness falls linearly from ProCamera2DSmoothless to 0. With the defaults
            // 0.15 and 0.5, at smoothTimer 0.25 it is (1 - 0.5) * 0.15 = 0.075. The lambda returns
            // false once the timer reaches ProCamera2DSmoothTime, after both values have been set
            // to 0.
            smoothCameraTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(() => 
            {
               
                smoothTimer += Time.deltaTime;
                if(smoothTimer >= ProCamera2DSmoothTime)
                {
                    proCamera2D.HorizontalFollowSmoothness = 0;
                    proCamera2D.VerticalFollowSmoothness = 0;
                }
                else
                {
                    proCamera2D.HorizontalFollowSmoothness = (1 - (smoothTimer / ProCamera2DSmoothTime)) * ProCamera2DSmoothless;
                    proCamera2D.VerticalFollowSmoothness = (1 - (smoothTimer / ProCamera2DSmoothTime)) * ProCamera2DSmoothless;
                }

                return smoothTimer < ProCamera2DSmoothTime;
            });
            
        }

        /// <summary>
        /// Clears and re-adds every split piece as a target on each call, with weights 1 and 1, so
        /// pieces that were added or removed since the last frame are picked up.
        /// </summary>
        private void UpdateCameraPosition()
        {
            if (followingCharacter != null)
            {

                myCharacters = CharacterManager.Instance.GetAllSplitCharactersForOwner(followingCharacter.OwnerId);

                proCamera2D.RemoveAllCameraTargets(0);

                var chars = myCharacters.ToList();

                chars.ForEach(character =>
                {
                    proCamera2D.AddCameraTarget(character.transform, 1, 1);
                });

                // The ramp starts only when the count drops, for example from 3 pieces to 2. A
                // rise in the count, or no change, leaves the smoothness as it is.
                if(lastCameraFollowTargetCount > chars.Count)
                {
                    ActiveProCamera2DSmooth();
                }

                lastCameraFollowTargetCount = chars.Count;
            }
        }

        /// <summary>
        /// Needs followingCharacter to be non-null; RefreshCamera makes sure of that before calling
        /// it.
        /// </summary>
        private void UpdateCameraSize()
        {
            foodCount = CharacterManager.Instance.GetTotalFoodEatenCountForOwner(followingCharacter.OwnerId);

            // With foodCount 1 the exponent is 0, so the power is 1 and the size is exactly
            // DefaultCamSize. For CamConstant1 above 1 the power falls toward 0 as more food is
            // eaten, so the size approaches DefaultCamSize + CamConstant3.
            newCameraSize = settingsData.DefaultCamSize + (1 - Mathf.Pow(1f / settingsData.CamConstant1, (foodCount - 1) / settingsData.CamConstant2)) * settingsData.CamConstant3;

            newCameraSize *= GetCameraMultiplierForSplits(CharacterManager.Instance.GetNumberOfSplits(followingCharacter.OwnerId));

            // With no food eaten the split multiplier is ignored and the size target is the plain
            // default.
            targetSize = (foodCount > 0 ? newCameraSize : settingsData.DefaultCamSize);

            // Differences of 0.01 or less are left alone. camSizeDamp carries the SmoothDamp
            // velocity between frames, and the smooth time is 0.05 s.
            if (Math.Abs(myCamera.orthographicSize - targetSize) > 0.01f)
            {
                myCamera.orthographicSize = Mathf.SmoothDamp(myCamera.orthographicSize, targetSize, ref camSizeDamp, 0.05f);
            }          
        }

        public bool IsFollowingActivePlayer()
        {
            return followingCharacter != null && followingCharacter.IsAlive;
        }

        /// <summary>
        /// Split counts 1 to 8 map to their own settings. Any other count, including 0, gives
        /// multiplier 1.
        /// </summary>
        private float GetCameraMultiplierForSplits(int splits)
        {
            switch (splits)
            {
                case 1: return settingsData.SplistCamMult1;
                case 2: return settingsData.SplistCamMult2;
                case 3: return settingsData.SplistCamMult3;
                case 4: return settingsData.SplistCamMult4;
                case 5: return settingsData.SplistCamMult5;
                case 6: return settingsData.SplistCamMult6;
                case 7: return settingsData.SplistCamMult7;
                case 8: return settingsData.SplistCamMult8;
                default: return 1;
            }
        }

        /// <summary>
        /// With more than one piece it returns the centre of their bounding box at depth CamDepthZ.
        /// With one piece it returns that piece's position, including its z. If the sequence is
        /// null, the previous myCamPosition is returned, and an empty sequence makes First throw.
        /// </summary>
        private Vector3 GetCameraLookingAtPosition()
        {
            myCharacters = CharacterManager.Instance.GetAllSplitCharactersForOwner(followingCharacter.OwnerId);

            if (myCharacters != null)
            {
                if (myCharacters.Count() > 1)
                {
                    xMin = GetMinPosition(myCharacters, pos => pos.x);
                    yMin = GetMinPosition(myCharacters, pos => pos.y);
                    xMax = GetMaxPosition(myCharacters, pos => pos.x);
                    yMax = GetMaxPosition(myCharacters, pos => pos.y);

                    myCamPosition.x = (xMin + xMax) / 2f;
                    myCamPosition.y = (yMin + yMax) / 2f;
                    myCamPosition.z = CamDepthZ;

                }
                else
                {
                    var character = myCharacters.First();
                    
                    myCamPosition = character.transform.position;             
                }
            }

            return myCamPosition;
        }

        /// <summary>
        /// Aggregate keeps the character whose chosen coordinate is smallest and then returns that
        /// coordinate. Without a seed, Aggregate throws on an empty sequence.
        /// </summary>
        private float GetMinPosition(IEnumerable<CharacterController> characters, Func<Vector3, float> getPosition)
        {
            return getPosition(characters.Aggregate((a, b) => getPosition(a.transform.position) < getPosition(b.transform.position) ? a : b).transform.position);
        }

        private float GetMaxPosition(IEnumerable<CharacterController> characters, Func<Vector3, float> getPosition)
        {
            return getPosition(characters.Aggregate((a, b) => getPosition(a.transform.position) > getPosition(b.transform.position) ? a : b).transform.position);
        }

        /// <summary>
        /// OFFLINE and any state not listed leave the camera as it is.
        /// </summary>
        private void OnStateUpdated(Calleza.Enums.GameState newState)
        {
            switch (newState)
            {
                case Calleza.Enums.GameState.LOBBY:
                    UnfollowCharacter();
                    DisableWorldCamera();
                    break;
                case Calleza.Enums.GameState.OFFLINE:
                    break;
                case Calleza.Enums.GameState.TABLE:
                    EnableWorldCamera();
                    break;
            }
        }

        private void EnableWorldCamera()
        {
            gameObject.SetActive(true);
        }

        private void DisableWorldCamera()
        {
            gameObject.SetActive(false);
        }
    }
}
