/*
 * Drives the on-screen copy of one fish in a networked match, from spawn to removal.
 * InitializeCharacter takes an EaterData snapshot, places the fish, sets its target scale from its
 * food count and picks which evolution's animation controller is shown. After that, server events
 * arrive through UpdatePosition, UpdateFoodCount, Evolve, ActivateSkill and DeactivateSkill, and
 * FixedUpdate moves position, heading and scale toward their targets while the fish is alive and
 * the game is in the TABLE state. Skill components are added to the GameObject when first cast and
 * kept in a list, so later casts reuse them and teardown can stop them. Setting IsAlive to false
 * runs onDisable, which stops coroutines and skills and hides the visuals.
 */
using EatMe.Achievement;
using EatMe.Character;
using EatMe.Config;
using EatMe.DeathEffect;
using EatMe.FishCollection;
using EatMe.GameState;
using EatMe.Level;
using EatMe.Skills;
using EatMe.Skills.SkillActivator;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex.Audio;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.UI.Game;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = BranoVex.Util.Debug;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.Character
{
    /// <summary>
    /// Transform hierarchy built in Awake and Start: the root holds FishScaler, which holds
    /// FishView, which holds the evolution controllers. The name, shell, glow and evolution effect
    /// sit under FishScaler, so they grow with the fish but do not turn with it.
    /// </summary>
    public class CharacterController : MonoBehaviour
    {
        private static Color MILD_RED_COLOR = new Color(200f, 0, 0);

        /// <summary>
        /// Number of server frames the movement target is pushed ahead when the fish has a
        /// velocity; SetTargetMovementPosition uses it for both the offset and the segment
        /// duration.
        /// </summary>
        private const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;
        /// <summary>
        /// Distance in world units beyond which UpdatePosition snaps the fish to the server's start
        /// position instead of continuing from where it is drawn.
        /// </summary>
        private static float maxClientServerPositionDifference = 5.0f;

        /// <summary>
        /// This class only resets it to -1 in onDisable.
        /// </summary>
        public long processedAtFrame = -1;

        #region Properties
        private EaterData eaterData;
        /// <summary>
        /// Stops the active-skill animation on the current evolution's controller only; the skills
        /// list and the skill components are left as they are.
        /// </summary>
        internal void DeactivateSkill()
        {
            animationController.DeactivateActiveSkillAnimation();
        }
        public EaterData EaterData
        {
            get{ return eaterData; }
        }
        /// <summary>
        /// Packs fish and evolution into one key for the skill lookups, e.g. FishId 3 with
        /// evolution 2 gives 32; keys stay distinct only while evolution is below 10.
        /// </summary>
        public int FishEvolutionUniqueId
        {
            get { return FishId * 10 + eaterData.evolution; }
        }

        /// <summary>
        /// Written only by StatusShellEffect, so it follows the shell's visibility.
        /// </summary>
        public bool IsFishProtectingByShell { get { return isFishProtectingByShell; } }
        public sbyte FishId { get { return eaterData.FishId; } }
        public sbyte SkinId { get { return eaterData.SkinId; } }
        public long OwnerId { get { return eaterData.OwnerId; } }
        public long EaterId { get { return eaterData.EaterId; } }
        public int FoodEatenCount { get { return eaterData.FoodCount; } }
        /// <summary>
        /// While the local player's fish has BLOW_UP active, the food count is divided by the
        /// evolution's SIZE stat and floored, e.g. 50 food with SIZE 2.5 gives 20. Other fish, an
        /// inactive skill, or a SIZE stat of zero or below all return the raw count.
        /// </summary>
        public int EvolutionFoodCount
        {
            get
            {
                if ( IsMyPlayer && isFoodCountAmendedBySkill )
                {
                    float sizeStat = Singleton<FishCollectionService>.Instance.SelectedFishSet.GetEvolutionInfo( eaterData.evolution ).data.skill.GetStatValue( SkillStatType.SIZE );

                    // Protect against zero
                    if ( sizeStat > 0 )
                    {
                        return Mathf.FloorToInt( FoodEatenCount / sizeStat );
                    }
                }
                return FoodEatenCount;
            }
        }
        public sbyte EvolutionId { get { return eaterData.evolution; } }
        public Vector3 FishViewEulerAngles { get { return fishView.eulerAngles; } }
        public string PlayerName { get { return eaterData.Name; } }
        /// <summary>
        /// Debug builds add the food count after the name, e.g. "Name|42", which is why
        /// UpdateFoodCount calls SetName again.
        /// </summary>
        public string DisplayName
        {
            get { return UnityEngine.Debug.isDebugBuild ? $"{PlayerName}|{FoodEatenCount}" : PlayerName; }
        }
        /// <summary>
        /// Lazily cached with NONE as "not yet looked up". UpdateEvolution resets it so the next
        /// read fetches the skill for the new evolution. If the service itself returns NONE, the
        /// lookup repeats on every read.
        /// </summary>
        public SkillType FishSkillType
        {
            get
            {
                if (_fishSkillType == SkillType.NONE)
                {
                    _fishSkillType = Singleton<ServiceSkills>.Instance.GetFishSkill(FishEvolutionUniqueId);
                }

                return _fishSkillType;
            }
        }
        /// <summary>
        /// Cached the same way with 0 as the "not loaded" marker, and reset with the skill type on
        /// evolution. The lookup goes through FishSkillType, so both caches refill together.
        /// </summary>
        public float FishSkillCooldownInSeconds { get {
                if (_fishSkillCooldownInSeconds == 0)
                {
                    _fishSkillCooldownInSeconds = Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds(FishSkillType);
                }
                
                return _fishSkillCooldownInSeconds; } }
        #endregion

        #region fishProperties
        public SpriteRenderer Glow;
        public enum AnimationNames
        {
            Entry,
            Idle,
            Swim,
            Omnom_small,
            Omnom,
            Puke,
            Merge
        }

        #endregion

        private float DancePartyRotateInAngle;
        private bool IsFlashShaderEnable;

        #region Movement properties
        /// <summary>
        /// Degrees per second passed to RotateTowards; with a 0.02 s fixed step the fish turns at
        /// most 20 degrees per step.
        /// </summary>
        private float turnSpeed = 1000f;
        /// <summary>
        /// End point of the current movement segment. It already includes the velocity
        /// extrapolation added in SetTargetMovementPosition.
        /// </summary>
        private Vector3 TargetMovementPosition;
        /// <summary>
        /// Start point of the current segment, taken from the drawn position whenever a server
        /// update arrives.
        /// </summary>
        private Vector3 StartMovementPosition;
        /// <summary>
        /// Time.time when the current segment began; ProcessStepToTargetPosition measures progress
        /// from it.
        /// </summary>
        private float startMoveTime;
        /// <summary>
        /// Length of one server frame in seconds, set in InitializeCharacter.
        /// </summary>
        private float frameMoveStepLength;
        /// <summary>
        /// Duration of the current segment in seconds: one frame when the fish is still, or
        /// MAX_EXTRAPOLATION_FRAME_COUNT frames when it moves. Zero until the first target is set,
        /// and while it is zero no movement or rotation happens.
        /// </summary>
        private float moveStepLength;
        #endregion

        #region CacthingProperties
        /// <summary>
        /// A scene object that Start reparents under FishScaler; StatusShellEffect turns it on and
        /// off in place rather than instantiating it.
        /// </summary>
        public GameObject fishShellPrefab;
        private bool isFishProtectingByShell;
        public GameObject evolutionEffect;
        /// <summary>
        /// Cached in Awake so the evolve callback can restart the effect's animation.
        /// </summary>
        private Spine.Unity.SkeletonAnimation evoEffectAnimation;
        private float eatingStartTimeSeconds;
        #endregion

        /// <summary>
        /// Holds one component per skill type once added; every activation looks here first and
        /// only adds a component when none exists yet.
        /// </summary>
        private List<BaseSkill> skills;
        
        private ControllerLayer layer;
        public Transform fishView;
        public Transform fishScaler;
        public float deathEffectLifetime;
        public TrailRenderer tail;
        public GameObject electricEffectPrefab;
        /// <summary>
        /// Live instance of electricEffectPrefab while the fish is trapped. Null means not trapped,
        /// and EatSeaWeed uses that to avoid stacking effects.
        /// </summary>
        private GameObject shockEffect;
        private CircleCollider2D _collider;
        private SkillType _fishSkillType;
        /// <summary>
        /// Set true when BLOW_UP activates and false when it is deactivated; EvolutionFoodCount
        /// reads it.
        /// </summary>
        private bool isFoodCountAmendedBySkill;
        
        public TestEvolveEvo EvoToTest;
        
        [Serializable]
        
        public enum TestEvolveEvo
        {
            Evo_1 = 1,
            Evo_2 = 2
        }
        
        #region InGameProperties
        private float _fishSkillCooldownInSeconds;
        public SpriteRenderer Crown;
        private bool isAlive;
        /// <summary>
        /// Assigning false always runs onDisable, even if the fish was already dead. Assigning true
        /// only sets the flag, which is what lets FixedUpdate start moving the fish.
        /// </summary>
        public bool IsAlive
        {
            get { return isAlive; }
            set
            {
                isAlive = value;
                if (!value)
                {
                    onDisable();
                }
            }
        }
        /// <summary>
        /// Captured in Awake. UpdateNameAndTailScale divides it by currScale so the name does not
        /// grow as the scaler does.
        /// </summary>
        private Vector3 initialNameScale;
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            private set { isVisible = value; }
        }
        /// <summary>
        /// Every TextMesh under the fish. All of them get the text and visibility changes, but only
        /// the first is reparented and rescaled.
        /// </summary>
        private List<TextMesh> playerName;
        public Color32 maxColor;
        public Color32 minColor;
        /// <summary>
        /// Static fields are shared by all fish and rewritten from minColor by every Awake: 0.4
        /// alpha for the local player's own fish, fully transparent for others.
        /// </summary>
        private static Color invisibleColor;
        private static Color invisibleNotMyPlayerColor;
        /// <summary>
        /// True up to and including the render frame stored in GodModeTillFrame.
        /// </summary>
        public bool GodModeEnabled
        {
            get { return eaterData.GodModeTillFrame >= MonoSingleton<WorldService>.Instance.CurrentRenderFrame; }
        }
        /// <summary>
        /// Returns the goal scale, not the scale currently drawn (currScale), the same as
        /// TargetScale.
        /// </summary>
        public float FishScale
        {
            get { return targetScale; }
        }
        public ParticleSystem bubbles;
        public Vector2 bubblerate;
        private AudioSource audioSource;

        private Vector3 newMovementPosition;
        private Vector3 updatedPosition;
        private Vector3 moveDirection;
        /// <summary>
        /// Compares the fish's owner with the local player id. One owner can have several fish, as
        /// GetSmallestFoodCountForOwner in UpdateFoodCount shows.
        /// </summary>
        public bool IsMyPlayer
        {
            get { return eaterData.OwnerId == MonoSingleton<WorldService>.Instance.PlayerId;
            }
        }

        /// <summary>
        /// Half the world size. A coordinate whose magnitude is above it is rejected axis by axis
        /// in ProcessStepToTargetPosition, and the top 10% of this range drives the wave sound.
        /// </summary>
        private float worldMaxCoord;
        private particleSize bubbleParticleSize;
        /// <summary>
        /// Fade coroutines started by PlayBlinkEffect, tracked so ResetBlinkEffect can stop them
        /// all.
        /// </summary>
        private List<Coroutine> blinkEffectRoutines;

        public float TargetScale
        {
            get { return targetScale;}
        }
        /// <summary>
        /// Indexed by the current evolution, so it refers to a different controller as soon as
        /// eaterData.evolution changes. UpdateEvolution depends on this to switch the old
        /// controller off and the new one on.
        /// </summary>
        private CharacterAnimationController animationController
        {
            get
            {
                return EvolutionAnimationControllers[EvolutionId];
            }
        }

        /// <summary>
        /// Scale currently drawn; it starts at 0 so a new fish grows in.
        /// </summary>
        private float currScale;
        /// <summary>
        /// Goal scale computed from the food count by UpdateScale.
        /// </summary>
        private float targetScale;
        /// <summary>
        /// Velocity state that Mathf.SmoothDamp carries from one call to the next.
        /// </summary>
        private float scaleDamp;

        #endregion

        /// <summary>
        /// Gathers child components and builds the two working transforms before Start parents
        /// them. The TextMesh list must have at least one entry. eaterData is a placeholder until
        /// InitializeCharacter replaces it.
        /// </summary>
        void Awake()
        {
            fishEyes = GetComponentInChildren<googlyEyes>();
            tail = GetComponentInChildren<TrailRenderer>();
            playerName = GetComponentsInChildren<TextMesh>().ToList();
            layer = GetComponent<ControllerLayer>();
            // The particle-size helper is added at runtime, so the bubbles can follow currScale.
            bubbleParticleSize = bubbles.gameObject.AddComponent<particleSize>();
            skills = new List<BaseSkill>();
            blinkEffectRoutines = new List<Coroutine>();
            initialNameScale = playerName[0].transform.localScale;
            playerName[0].transform.localScale = initialNameScale;
            // Starting from zero makes UpdateScaleToTargetScale grow the fish from nothing.
            currScale = 0;
            // Both invisibility colours start as minColor and differ only in the alpha set on the
            // next two lines.
            invisibleNotMyPlayerColor = invisibleColor = minColor;
            invisibleColor.a = 0.4f;
            invisibleNotMyPlayerColor.a = 0f;
            // The crown stays hidden until SetCrown is given a sprite.
            SetCrown(null);
            eaterData = new EaterData();
            fishView = new GameObject("FishView").transform;
            fishScaler = new GameObject("FishScaler").transform;

            evoEffectAnimation = evolutionEffect.GetComponent<Spine.Unity.SkeletonAnimation>();

            // Seasonal hat settings go to every evolution controller, so the hat survives a later
            // evolution swap.
            foreach ( var controller in EvolutionAnimationControllers)
            {
                controller.SetHatVisibleConfig(
                    MonoSingleton<ConfigService>.Instance.GetConfigBool(
                    ConfigNames.CHRISTMAX_TIME_ON));
                controller.SetHat(
                    MonoSingleton<ConfigService>.Instance.GetConfigInt(
                    ConfigNames.FISH_HAT_ID));
            }
        }

        // Use this for initialization
        void Start()
        {
            // Puts FishScaler under the root and FishView under FishScaler, then moves the name,
            // shell, glow and evolution effect onto FishScaler.
            fishScaler.parent = transform;
            SetFishScale(Vector3.one);
            fishScaler.localPosition = Vector3.zero;

            fishView.parent = fishScaler.transform;
            fishView.localScale = Vector3.one;
            fishView.localPosition = Vector3.zero;
            // The name follows the scaler but not FishView, so it grows with the fish but never
            // turns or flips with it.
            playerName[0].transform.parent = fishScaler.transform;

            for (int i = 0; i < EvolutionAnimationControllers.Length; i++)
            {
                var controller = EvolutionAnimationControllers[i];
                controller.SetParent(fishView.transform);
                // Only the controller whose index equals EvolutionId is initialised as visible,
                // using whatever evolution and skin eaterData holds when Start runs.
                controller.Initialize(i == EvolutionId, SkinId);
            }
            fishShellPrefab.transform.parent = fishScaler.transform;
            Glow.transform.parent = fishScaler.transform;
            evolutionEffect.transform.parent = fishScaler.transform;
            // The evolution effect stays hidden until the evolve callback in UpdateEvolution turns
            // it on.
            evolutionEffect.SetActive(false);
        }

        /// <summary>
        /// Runs once per physics step, and only while alive during TABLE; otherwise the fish
        /// freezes at its drawn position, heading and scale.
        /// </summary>
        void FixedUpdate()
        {
            if( IsAlive && Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.TABLE )
            {
                ProcessStepToTargetPosition();
                UpdateSpriteRotation();
                UpdateScaleToTargetScale();
            }
        }

        /// <summary>
        /// Shows or hides the current evolution's controller and all name meshes. Hiding always
        /// removes the shell. Showing puts the shell back only if god mode is still running.
        /// </summary>
        void UpdateRenderersStatus( bool status, sbyte skinId )
        {
            animationController.Initialize( status, skinId );
            if (playerName != null)
            {
                playerName.ForEach(mesh => mesh.gameObject.SetActive(status));
            }
            
            if( !status )
            {
                StatusShellEffect( false );
            }
            else if( GodModeEnabled )
            {
                StatusShellEffect( true );
            }
        }

        /// <summary>
        /// Stopping coroutines first keeps a pending blink or god-mode routine from changing the
        /// renderers after they are reset. Scale is reset afterwards so the next
        /// InitializeCharacter grows the fish from zero again.
        /// </summary>
        void onDisable()
        {
            StopAllCoroutines();
            FreedFromSeaWeed();
            DeactivateAllSkills();

            // The skin id is ignored in effect because the controller is being switched off.
            UpdateRenderersStatus( false, 0 );
            processedAtFrame = -1;
            SetFishScale( Vector3.one );
            currScale = 0;

            bubbles.gameObject.SetActive(false);
            tail.gameObject.SetActive( false );

            if( _collider != null )
            {
                _collider.enabled = false;
            }

            SetCrown( null );

            if( IsFlashShaderEnable )
            {
                UpdateRenderersFlashAmount( 0f );
            }

            Glow.enabled = false;
        }

        #region spriteColor
        /// <summary>
        /// Each interval starts a fade in the opposite direction from the last, and
        /// ResetBlinkEffect restores full colour at the end. With 1.2 s total and a 0.4 s interval
        /// the loop starts about three fades: out, in, out.
        /// </summary>
        IEnumerator PlayBlinkEffect(float totalDuration, float blinkInterval = 0.5f)
        {
            var activeBlinkDuration = 0f;
            var visible = true;
            while (activeBlinkDuration < totalDuration)
            {
                blinkEffectRoutines.Add(StartCoroutine(ToggleFishView(visible, blinkInterval)));
                yield return new WaitForSeconds(blinkInterval);
                
                visible = !visible;
                activeBlinkDuration += blinkInterval;
            }
            
            ResetBlinkEffect();
        }

        /// <summary>
        /// Stops every tracked fade so none can overwrite the restored colour, then sets maxColor.
        /// </summary>
        void ResetBlinkEffect()
        {
            if( blinkEffectRoutines.Any())
            {
                blinkEffectRoutines.ForEach( StopCoroutine);
                blinkEffectRoutines.Clear();
            }

            UpdateRenderers(maxColor);
        }

        /// <summary>
        /// FrameDuration is in milliseconds, so the remaining frames are turned into seconds. For
        /// example, 30 frames left at 50 ms each gives a 1.5 s wait before the shell is removed.
        /// </summary>
        private IEnumerator PlayGodModeEffect()
        {
            var godModeEndTime = (eaterData.GodModeTillFrame - MonoSingleton<WorldService>.Instance.CurrentRenderFrame) * (GameDataContainer.WorldData.FrameDuration/1000f);
            StatusShellEffect( true );
            yield return new WaitForSeconds( godModeEndTime );
            StatusShellEffect( false );
        }

        /// <summary>
        /// When visible is true the fade runs from maxColor to minColor, and when false it runs
        /// back. Colour goes linearly with elapsed time, e.g. halfway after 0.2 s of a 0.4 s fade.
        /// With totalTime 0 the loop is skipped and only the start colour is set.
        /// </summary>
        IEnumerator ToggleFishView(bool visible, float totalTime = 0f)
        {
            var min = minColor;
            var max = maxColor;
            if (visible)
            {
                min = maxColor;
                max = minColor;
            }
            
            Color32 newColor = min;
            float time = 0f;
            while (time < totalTime)
            {
                UpdateRenderers(newColor);
                yield return new WaitForEndOfFrame();
                time += Time.deltaTime;
                newColor = Color32.Lerp(min, max, time / totalTime);
            }
            UpdateRenderers(newColor);
        }

        public void UpdateRenderersFlashAmount( float amount )
        {
        }

        /// <summary>
        /// Only the controller of the current evolution gets the colour.
        /// </summary>
        void UpdateRenderers(Color color)
        {
            animationController.SetColor( color );
        }
        #endregion
        /// <summary>
        /// Progress is elapsed time divided by the segment duration, so a 3 s segment is halfway
        /// after 1.5 s. Vector3.Lerp clamps the ratio at 1, so the fish stops at the target. Each
        /// axis is kept only if it is a number within the world bounds; otherwise that coordinate
        /// stays where it was.
        /// </summary>
        void ProcessStepToTargetPosition()
        {
            if( moveStepLength > 0f )
            {
                var ratio = (Time.time - startMoveTime) / moveStepLength;
                newMovementPosition = Vector3.Lerp( StartMovementPosition
                    , TargetMovementPosition
                    , ratio );

                updatedPosition = transform.position;
                if( !float.IsNaN( newMovementPosition.x ) 
                    && Math.Abs( newMovementPosition.x ) <= worldMaxCoord )
                {
                    updatedPosition.x = newMovementPosition.x;
                }
                if( !float.IsNaN( newMovementPosition.y ) 
                    && Math.Abs( newMovementPosition.y ) <= worldMaxCoord )
                {
                    updatedPosition.y = newMovementPosition.y;
                }
                
                // Swim animation and wave sound are driven only by actual movement, so a stopped
                // or blocked fish does not keep re-triggering them.
                if( transform.position != updatedPosition )
                {
                    PlaySwimAnimation();
                    UpdateAmbientWave();
                }
                transform.position = updatedPosition;
            }
        }

        /// <summary>
        /// A heading is only computed when the segment lasts longer than one frame, which happens
        /// only with a non-zero velocity. A fish that stops keeps its last heading instead of
        /// snapping toward a tiny correction.
        /// </summary>
        void UpdateSpriteRotation()
        {
            if (moveStepLength > 0f)
            {
                moveDirection = TargetMovementPosition - StartMovementPosition;
                if( moveDirection != Vector3.zero 
                    && Math.Abs( moveStepLength - frameMoveStepLength ) > 0.01f)
                {
                    // Atan2 gives the travel direction in degrees, e.g. straight left gives 180.
                    // RotateTowards limits the turn to turnSpeed per fixed step.
                    var angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                    fishView.rotation = Quaternion.RotateTowards(fishView.rotation, Quaternion.Euler(0, 0, angle), turnSpeed * Time.fixedDeltaTime);
                    
                    // Only the z angle is set here, so the euler vector's length equals the z
                    // angle in 0 to 360. Between 90 and 270 the fish faces left, and flipping y
                    // keeps the sprite upright.
                    if (Mathf.Abs( fishView.eulerAngles.magnitude ) > 90 )
                    {
                        if (Mathf.Abs( fishView.eulerAngles.magnitude ) < 270 )
                        {
                            fishView.localScale =  new Vector3(1, -1, 1);
                            return;
                        }
                    }
                    fishView.localScale =  new Vector3(1, 1, 1);
                }
            }
        }

        /// <summary>
        /// eaterData is set first because every later step reads it. Frame length and bounds come
        /// before positioning. The scale is computed and then applied once. IsAlive is set last, so
        /// FixedUpdate only starts once everything is ready.
        /// </summary>
        public void InitializeCharacter(EaterData _eaterData)
        {
            eaterData = _eaterData;

            // Converts the frame duration from milliseconds to seconds, e.g. 50 ms gives 0.05.
            frameMoveStepLength = GameDataContainer.WorldData.FrameDuration / 1000f;
            worldMaxCoord = GameDataContainer.WorldData.WorldWidthAndHeight/2f;
            SetName(DisplayName);

            SetupStartPosition();
            ResetAnimator();
            UpdateScale();
            UpdateScaleToTargetScale();
            UpdateRenderersStatus(true, SkinId);
            UpdateRenderers(maxColor);
            UpdateEvolution(EvolutionId);

            // Only the local player's fish gets a trigger collider.
            AddCollider();
            tail.gameObject.SetActive(IsMyPlayer);
            bubbles.gameObject.SetActive(IsMyPlayer);

            if( GodModeEnabled )
            {
                StartCoroutine( PlayGodModeEffect() );
            }
            else
            {
                StatusShellEffect( false );
            }
            IsAlive = true;

            if(IsMyPlayer)
                Debug.LogFormat( "InitializeCharacter Evolution:{0} | Food:{1} | Target Scale:{2}<<{3} | Current Scale:{4} | EaterId:{5}"
                , EvolutionId, FoodEatenCount, targetScale, currScale, fishScaler.localScale, EaterId);
        }

        void UpdateSkin(sbyte skinId)
        {
            animationController.SetSkinId(skinId);
        }

        /// <summary>
        /// With evolve true the swap waits for the evolve animation's callback. Inside it, the
        /// controller switched off is still the old one, and after evolution changes the same
        /// getter returns the new one, which is then switched on. Without evolve, every controller
        /// is re-initialised so that only the new index is visible.
        /// </summary>
        void UpdateEvolution(sbyte evolutionId, bool evolve = false)
        {
            if(IsMyPlayer)
                Debug.LogFormat( "UpdateEvolution: {0} >> {1} | evolve:{2}", EvolutionId, evolutionId, evolve );
            if( evolve )
            {
                animationController.PlayEvolveAnimation(
                    () =>
                    {
                        evolutionEffect.SetActive(true);
                        evoEffectAnimation.state.SetAnimation(0, "animation", false);
                        StartCoroutine(DisableEvolutionEffect(1.5f));
                        animationController.SetActive(false);
                        eaterData.evolution = evolutionId;
                        // Both skill caches are cleared so the next read looks up the skill for
                        // the new evolution's key.
                        _fishSkillType = SkillType.NONE;
                        _fishSkillCooldownInSeconds = 0;
                        animationController.SetActive(true);
                        animationController.SetSkinId(SkinId);
                        animationController.PlayMergeAnimation();
                        // Evolution 1 plays one sound, and any other evolution plays the second.
                        MonoSingleton<AudioService>.Instance.PlaySound(evolutionId == 1 ? Sound.EvolveDuck : Sound.EvolveTurtle);
                    }
                );
            }
            else
            {
                for (int i = 0; i < EvolutionAnimationControllers.Length; i++)
                {
                    EvolutionAnimationControllers[i].Initialize(i == evolutionId, SkinId);
                }
                eaterData.evolution = evolutionId;
                _fishSkillType = SkillType.NONE;
                _fishSkillCooldownInSeconds = 0;
            }
        }

        IEnumerator DisableEvolutionEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            evolutionEffect.SetActive(false);
        }

        /// <summary>
        /// A NaN start position is ignored, so the fish keeps its current spot as the segment
        /// start. The target is still set from the end position and velocity.
        /// </summary>
        void SetupStartPosition()
        {
            var velocity = new Vector2( eaterData.Velocity.X, eaterData.Velocity.Y );
            var startPosition = new Vector3( eaterData.StartPosition.X, eaterData.StartPosition.Y );
            var endPosition = new Vector3( eaterData.EndPosition.X, eaterData.EndPosition.Y );
            if( !float.IsNaN( startPosition.x )
                && !float.IsNaN( startPosition.y ) )
            {
                StartMovementPosition = startPosition;
                transform.position = startPosition;
            }
            SetTargetMovementPosition( endPosition, velocity );
        }

        /// <summary>
        /// First advances the current segment to now, so the new segment starts from where the fish
        /// is drawn. It snaps only if that point is more than 5 units from the server's start
        /// position; a fish drawn at (0,0) and told (6,0) is moved.
        /// </summary>
        public void UpdatePosition( Vector3 startPosition, Vector2 endPosition, Vector3 velocity )
        {
            if( IsAlive )
            {
                ProcessStepToTargetPosition();
                if( ( transform.position - startPosition ).magnitude > maxClientServerPositionDifference )
                {
                    transform.position = startPosition;
                }
                StartMovementPosition = transform.position;
                SetTargetMovementPosition( endPosition, velocity );
                // A zero velocity means the server has the fish standing still, so it switches to
                // idle.
                if( velocity == Vector3.zero )
                {
                    StopSwimAnimation();
                }
            }
        }

        /// <summary>
        /// A moving fish's target is pushed ahead by velocity × 60 × FrameDuration and reached over
        /// 60 frames. For example, velocity (0.01, 0) with a 50 ms frame moves the target 30 units
        /// along x, reached over 60 × 0.05 = 3 s. A still fish finishes in one frame.
        /// </summary>
        void SetTargetMovementPosition( Vector2 position, Vector3 velocity )
        {
            TargetMovementPosition = position;
            startMoveTime = Time.time;
            if( velocity.magnitude != 0 )
            {
                TargetMovementPosition += velocity * MAX_EXTRAPOLATION_FRAME_COUNT * GameDataContainer.WorldData.FrameDuration;
                moveStepLength = frameMoveStepLength * MAX_EXTRAPOLATION_FRAME_COUNT;
            }
            else
            {
                moveStepLength = frameMoveStepLength;
            }
        }
        #region helpers

        /// <summary>
        /// Removes the shock effect if present and always turns off the electric animation, so
        /// calling it when not trapped is harmless.
        /// </summary>
        public void FreedFromSeaWeed()
        {
            if (shockEffect != null)
            {
                Destroy(shockEffect);
                shockEffect = null;
            }

            animationController.PlayElectricEffect(false);
        }

        /// <summary>
        /// Does nothing while a shock effect already exists. Particle size follows the absolute
        /// root x scale, so a flipped root still gives a positive size. Sound and achievement count
        /// only for the local player.
        /// </summary>
        public void EatSeaWeed()
        {
            if (shockEffect == null)
            {
                shockEffect = Instantiate(electricEffectPrefab);
                shockEffect.transform.SetParent(transform);
                shockEffect.transform.localPosition = Vector3.zero;
                particleSize particleSizeManager = shockEffect.GetComponent<particleSize>();
                if (particleSizeManager)
                {
                    particleSizeManager.SetParticleSize(Mathf.Abs(transform.localScale.x));
                }
                animationController.PlayElectricEffect(true);

                shockEffect.transform.localScale = Vector3.one;

                if (IsMyPlayer)
                {
                    MonoSingleton<AudioService>.Instance.PlaySound(Sound.FishBombTrapped);
                    MonoSingleton<AchievementService>.Instance.UpdateBombTrappCount(1);
                }
            }
        }

        /// <summary>
        /// Recomputes the goal scale and refreshes the name, because debug builds show the count.
        /// Another player's fish glows when its count is above the local player's smallest fish;
        /// the local player's own fish never glow.
        /// </summary>
        public void UpdateFoodCount(short newFoodCount)
        {
            eaterData.FoodCount = newFoodCount;
            UpdateScale();
            SetName(DisplayName);

            if (!IsMyPlayer)
            {
                var smallestFishEatenCount = MonoSingleton<CharacterManager>.Instance.GetSmallestFoodCountForOwner(MonoSingleton<WorldService>.Instance.PlayerId);
                Glow.enabled = smallestFishEatenCount < newFoodCount;
            }
            else
            {
                Glow.enabled = false;
            }
        }

        /// <summary>
        /// Every fish plays the eating animation. Only the local player's fish also plays sound and
        /// reports to the game controller.
        /// </summary>
        public void EatFood(FoodType foodType)
        {
            PlayEatingAnimation(foodType);
            if (IsMyPlayer)
            {
                MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(foodType, (FishType)FishId);
                Singleton<GameController>.Instance.EatFood(foodType);
            }
        }

        /// <summary>
        /// Only the local player's fish has a collider from AddCollider, so only it needs
        /// disabling. The wave loop also stops for that fish. IsAlive is not changed here.
        /// </summary>
        public void BeEaten(bool showDeathAnimation = true)
        {
            StartCoroutine(StartPlayerEatenEffect(showDeathAnimation));

            if (IsMyPlayer)
            {
                if (_collider != null)
                {
                    _collider.enabled = false;
                }
                MonoSingleton<AudioService>.Instance.StopLoopSound(Sound.AmbientWave);
            }
            Glow.enabled = false;
            SetCrown(null);

        }

        /// <summary>
        /// A bite is handled as eating Poop, so it plays the damage flash and, for the local
        /// player, counts toward the egg achievement.
        /// </summary>
        public void BeBite()
        {
            EatFood(FoodType.Poop);
        }

        /// <summary>
        /// SmoothDamp with a 0.05 s smoothing time eases currScale toward the goal. The signs of
        /// the root's scale are kept, and 2.6 maps game scale to scaler size, e.g. currScale 1
        /// gives a scaler of 2.6.
        /// </summary>
        void UpdateScaleToTargetScale()
        {
            if (targetScale != currScale)
            {
                currScale = Mathf.SmoothDamp(currScale, targetScale, ref scaleDamp, 0.05f);
                SetFishScale(new Vector3(Mathf.Sign(transform.localScale.x) * currScale, Mathf.Sign(transform.localScale.y) * currScale, 1) * 2.6f);
                UpdateNameAndTailScale();
            }
        }

        void SetFishScale(Vector3 scale)
        {
            fishScaler.localScale = scale;
        }

        /// <summary>
        /// The name's scale is divided by currScale to cancel the scaler's growth, e.g. currScale 2
        /// halves it. The tail widens and lengthens in proportion, so at currScale 2 the width is 5
        /// and the time 0.6 s.
        /// </summary>
        private void UpdateNameAndTailScale()
        {
            if (tail != null)
            {
                tail.startWidth = currScale * 2.5f;
                tail.time = 0.3f * currScale;
            }

            bubbleParticleSize.SetParticleSize(currScale);
            playerName[0].transform.localScale = initialNameScale / currScale;
        }

        /// <summary>
        /// Target scale is c1 + c2 × (1 − c3^(food / c4)). With c3 below 1 it rises from c1 toward
        /// c1 + c2. For example, c1=1, c2=2, c3=0.5, c4=100 at 100 food gives 1 + 2 × 0.5 = 2.
        /// </summary>
        void UpdateScale()
        {
            var setting = GameDataContainer.SettingsData;
            targetScale = (float)(setting.ScaleConstant1 + setting.ScaleConstant2 * (1 - Math.Pow(setting.ScaleConstant3, (eaterData.FoodCount / setting.ScaleConstant4))));
        }

        public void AddSpriteRenderers(Renderer[] arr)
        {
            layer.AddSpriteRenderers(arr);
        }

        /// <summary>
        /// Renderers are re-layered only when the requested base layer differs from the current
        /// one.
        /// </summary>
        public void UpdateLayer(int baseLayer)
        {
            if (layer != null && layer.CurrentLayer != baseLayer)
            {
                layer.UpdateRenderers(baseLayer);
            }
        }

        /// <summary>
        /// An existing CircleCollider2D is reused rather than stacked. The trigger sits on the
        /// root, so its 1.25 radius follows the root's scale, not FishScaler's.
        /// </summary>
        void AddCollider()
        {
            if (IsMyPlayer)
            {
                _collider = gameObject.GetComponent<CircleCollider2D>();
                if (_collider == null)
                {
                    _collider = gameObject.AddComponent<CircleCollider2D>();
                }
                _collider.enabled = true;
                _collider.radius = 1.25f;
                _collider.isTrigger = true;
            }
        }
        #endregion
        #region FishAnimations
        /// <summary>
        /// Hides the fish and places a death effect for this EaterId at its position, sized from
        /// FishScaler. The effect disables itself after deathEffectLifetime.
        /// </summary>
        IEnumerator StartPlayerEatenEffect(bool playAnimation = true)
        {
            if( playAnimation )
            {
                animationController.SetActive(false);
                var deathEffect = FishDeathEffectSpawner.GetInstance().GetDeathEffect( EaterId );
                deathEffect.transform.position = transform.position;
                deathEffect.transform.rotation = Quaternion.identity;
                deathEffect.SetSize( fishScaler.localScale);
                deathEffect.gameObject.SetActive(true);
                deathEffect.DisableDeathEffect( deathEffectLifetime );
                yield return null;
            }
        }

        /// <summary>
        /// Skipped while the GameObject is inactive in the hierarchy. Food types not listed here
        /// play nothing.
        /// </summary>
        private void PlayEatingAnimation( FoodType type )
        {
            if( IsAnimatorActive() )
            {
                switch( type )
                {
                    case FoodType.Algea:
                    case FoodType.Coin:
                        animationController.PlaySmallEatAnimation();
                        break;
                    case FoodType.Fish:
                        if (IsMyPlayer)
                            MonoSingleton<AchievementService>.Instance.UpdateEatFishCount(1);
                        animationController.PlayEatAnimation();
                        break;
                    case FoodType.Poop:
                        animationController.PlayDamageFlashEffect();
                        if (IsMyPlayer)
                            MonoSingleton<AchievementService>.Instance.UpdateEatEggCount(1);
                        break;
                    case FoodType.Myself:
                        animationController.PlayMergeAnimation();
                        break;
                }
            }
        }
        private void ResetAnimator()
        {
            if( IsAnimatorActive() )
            {
                animationController.Initialize( true, SkinId );
            }
        }

        void PlaySwimAnimation()
        {
            if( IsAnimatorActive() )
            {
                animationController.PlaySwimmingAnimation();
            }
        }

        void StopSwimAnimation()
        {
            if( IsAnimatorActive() )
            {
                animationController.PlayIdleAnimation();
            }
        }
        #endregion

        #region fishPropertiesSetter
        void SetName(string nameStr)
        {
            if (playerName != null)
            {
                playerName.ForEach(t => t.text = nameStr);
            }
        }

        /// <summary>
        /// A fish can be trapped only when its goal scale is at least the seaweed's affecting
        /// radius.
        /// </summary>
        public bool CanGetTrapped()
        {
            return Mathf.Abs(targetScale) >= GameDataContainer.WorldData.SeaWeedAffectingRadius;
        }

        public void ResumeMovement()
        {
            FreedFromSeaWeed();
        }

        /// <summary>
        /// Orders by food count, then by EaterId, so two different fish never compare as equal.
        /// </summary>
        public int Compare(CharacterController next)
        {
            int diff = FoodEatenCount.CompareTo(next.FoodEatenCount);
            return diff != 0 ? diff : EaterId.CompareTo(next.EaterId);
        }

        /// <summary>
        /// Never returns 0: an equal count returns 1, so this fish ranks at or above the given
        /// count.
        /// </summary>
        public int Compare(int food)
        {
            return (FoodEatenCount >= food) ? 1: -1;
        }

        bool IsAnimatorActive()
        {
            return gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The allowed distance grows with the other fish's root x scale; a danger distance of 3
        /// and a scale of 2 allow up to 5 units.
        /// </summary>
        public bool IsBigFishClose( CharacterController characterController )
        {
            return Mathf.Abs(Vector3.Distance( characterController.transform.position, transform.position ))
                <= GameDataContainer.WorldData.BigFishDangerDistance + Mathf.Abs( characterController.transform.localScale.x );
        }

        /// <summary>
        /// This fish counts as big when its root x scale is at least BigFishDangerScale times the
        /// player's.
        /// </summary>
        public bool IsBigFish( CharacterController playerFish)
        {
            return Mathf.Abs(transform.localScale.x) >= Mathf.Abs(playerFish.transform.localScale.x) * GameDataContainer.WorldData.BigFishDangerScale;
        }

        /// <summary>
        /// Only for the local player: the wave loop plays in the top 10% of the world while time
        /// remains, and stops otherwise. With worldMaxCoord 50 the band is 45–50, and at y = 47.5
        /// the ratio is 0.5, giving 1/32 of the default volume.
        /// </summary>
        void UpdateAmbientWave()
        {
            if (IsMyPlayer)
            {
                var worldSpace = worldMaxCoord * 0.9f;
                if (Math.Abs(newMovementPosition.y) >= worldSpace
                    && newMovementPosition.y > 0
                    && MonoSingleton<TimerMode>.Instance.RemainingSec > 0)
                {
                    var remainingSpace = worldMaxCoord - worldSpace;
                    var ratioFromWave = (Math.Abs(newMovementPosition.y) - worldSpace) / remainingSpace;
                    var volume = easeInExpo(0f, MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME), ratioFromWave);
                    MonoSingleton<AudioService>.Instance.PlayLoopSound(Sound.AmbientWave, 0f, 1f, volume);
                }
                else
                {
                    MonoSingleton<AudioService>.Instance.StopLoopSound(Sound.AmbientWave);
                }
            }
        }

        /// <summary>
        /// Exponential ease-in: value 1 returns end, while value 0 returns start plus 1/1024 of the
        /// range, not exactly start.
        /// </summary>
        private float easeInExpo (float start, float end, float value) {
            end -= start;
            return end * Mathf.Pow(2, 10 * (value - 1)) + start;
        }

        /// <summary>
        /// A null sprite hides the crown; a fish with no Crown renderer ignores the call.
        /// </summary>
        public void SetCrown(Sprite sprite)
        {
            if (Crown != null)
            {
                Crown.sprite = sprite;
            }
        }

        /// <summary>
        /// The int is cast to sbyte, and the swap runs with the evolve animation.
        /// </summary>
        public void Evolve(int evolve)
        {
            UpdateEvolution((sbyte)evolve, true);
        }
           
        /// <summary>
        /// With no packet, effect time is -1 and caster is null. isMyPlayerCaster comes from
        /// casterId, while caster comes from the packet's own casterId. Nine skill types are
        /// handled here; the four that call ActivateSkill on the controller are the same four whose
        /// deactivation calls DeactivateActiveSkillAnimation.
        /// </summary>
        public void ActivateSkill( SkillType skillType, short casterId , SM_SKILL_CAST skillCastPacket = null )
        {
            float effectTimeInSec = skillCastPacket == null ? -1 : skillCastPacket.effectTimeInSec;
            bool isMyPlayerCaster = IsMyPlayerCaster( casterId );
            CharacterController caster = skillCastPacket == null ? null : MonoSingleton<CharacterManager>.Instance.GetCharacterController( skillCastPacket.casterId );

            switch( skillType )
            {
                case SkillType.CONFUSION:
                    ActivateConfusion( isMyPlayerCaster, skillCastPacket, caster );
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.POO_EXPLOSION_BOMB:
                    ActivatePooExplosion( isMyPlayerCaster, caster );
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.POO:
                    ActivatePooSkill( isMyPlayerCaster, caster );
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.INVISIBLE:
                    ActivateInvisibilitySkill( isMyPlayerCaster, caster, effectTimeInSec );
                    animationController.ActivateSkill();
                   break;
                case SkillType.SPEED_UP:
                    ActiveSuperSpeed(isMyPlayerCaster, caster, effectTimeInSec);
                    animationController.ActivateSkill();
                    break;
                case SkillType.BLOW_UP:
                    // The flag is set before the skill starts, so EvolutionFoodCount switches to
                    // the adjusted count right away.
                    isFoodCountAmendedBySkill = true;
                    ActivateBlowUp( isMyPlayerCaster, caster, effectTimeInSec );
                    animationController.ActivateSkill();
                    break;
                case SkillType.SMOKE:
                    ActivateSmokeSkill( isMyPlayerCaster, caster, effectTimeInSec );
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.DASH_ATTACK:
                    ActivateDashAttackSkill( isMyPlayerCaster, caster, effectTimeInSec );
                    animationController.ActivateSkill();
                    break;
                case SkillType.LURE:
                    ActivateLureSkill( isMyPlayerCaster, caster, effectTimeInSec );
                    animationController.PlaySkillAnimation();
                    break;
                default:
                    Debug.LogWarning( "SkillType not supported: " + skillType );
                    break;
            }
        }

        /// <summary>
        /// Find returns null for a type never cast on this fish, and the private overload ignores
        /// null.
        /// </summary>
        public void DeactivateSkill( SkillType skillType )
        {
            DeactivateSkill( skills.Find( s => s.SkillType == skillType ) );
        }

        /// <summary>
        /// Does nothing unless the skill exists and is active. Each case passes the concrete
        /// component type to the generic deactivation.
        /// </summary>
        private void DeactivateSkill( BaseSkill skill )
        {
            if( skill != null && skill.IsSkillActive )
            {
                switch( skill.SkillType )
                {
                    case SkillType.CONFUSION:
                        skill.DeactivateSkill<SkillConfusion>();
                        break;
                    case SkillType.POO_EXPLOSION_BOMB:
                        skill.DeactivateSkill<SkillPooExplosion>();
                        break;
                    case SkillType.POO_ELECTRIC_BOMB:
                        skill.DeactivateSkill<SkillPooElectric>();
                        break;
                    case SkillType.POO:
                        skill.DeactivateSkill<SkillPoo>();
                        break;
                    case SkillType.INVISIBLE:
                        skill.DeactivateSkill<SkillInvisible>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.SHELL:
                        skill.DeactivateSkill<SkillShell>();
                        break;
                    case SkillType.PULL_HOOK:
                        skill.DeactivateSkill<SkillHook>();
                        break;
                    case SkillType.LIVING_SHADOW:
                        skill.DeactivateSkill<SkillLivingShadow>();
                        break;
                    case SkillType.SPEED_UP:
                        skill.DeactivateSkill<SkillSuperSpeed>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.FOOD_SPAWNER:
                        skill.DeactivateSkill<SkillSuperFood>();
                        break;
                    case SkillType.SUICIDE_ATTACK:
                        skill.DeactivateSkill<SkillSuicideAttack>();
                        break;
                    case SkillType.BLOW_UP:
                        isFoodCountAmendedBySkill = false;
                        skill.DeactivateSkill<SkillBlowUp>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.DANCE_PARTY:
                        skill.DeactivateSkill<SkillDanceParty>();
                        break;
                    case SkillType.TELEPORTATION:
                        skill.DeactivateSkill<SkillTeleportation>();
                        break;
                    case SkillType.SOLAR_FLARE:
                        skill.DeactivateSkill<SkillSolarFlare>();
                        break;
                    case SkillType.SHRINK:
                        skill.DeactivateSkill<SkillShrink>();
                        break;
                    case SkillType.SMOKE:
                        skill.DeactivateSkill<SkillSmoke>();
                        break;
                    case SkillType.DASH_ATTACK:
                        skill.DeactivateSkill<SkillDashAttack>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.LURE:
                        skill.DeactivateSkill<SkillLure>();
                        break;

                    default:
                        Debug.LogWarning( "Skill type not supported: " + skill.SkillType );
                        break;
                }
            }
        }

        /// <summary>
        /// The invisibility skill also gets its parameterless DeactivateSkill before the shared
        /// path, which handles every skill in the list.
        /// </summary>
        public void DeactivateAllSkills()
        {
            foreach ( var skill in skills )
            {
                if (skill.SkillType == SkillType.INVISIBLE)
                {
                    var _skill = skill as SkillInvisible;
                    _skill.DeactivateSkill();
                }
                DeactivateSkill( skill );
            }
        }

        /// <summary>
        /// Only flips the flag; InvisibleEffectUpdate applies the visuals as its ratio advances.
        /// </summary>
        public void StatusInvisibleEffect( bool _enabled )
        {
            isVisible = !_enabled;
        }

        /// <summary>
        /// Ratio runs from 0 to 1. Becoming visible fades from the invisibility colour to maxColor,
        /// and becoming invisible fades the other way. The glow is red while visible and clear
        /// otherwise. Other players' names are hidden while invisible, only if the fish is alive.
        /// </summary>
        public void InvisibleEffectUpdate(float ratio)
        {
            UpdateRenderers( isVisible
                ? Color.Lerp( IsMyPlayer ? invisibleColor : invisibleNotMyPlayerColor, maxColor, ratio )
                : Color.Lerp( maxColor, IsMyPlayer ? invisibleColor : invisibleNotMyPlayerColor, ratio ));
            if(Glow != null)
                    Glow.color = isVisible ? Color.red : Color.clear;
            else Debug.LogWarningFormat("CharacterController : Glow is null for some reason : {0}", name);
            
            if (playerName != null && !IsMyPlayer && IsAlive)
            {
                playerName.ForEach(t => t.gameObject.SetActive(isVisible));
            }
        }

        /// <summary>
        /// GetComponentInChildren with true also finds an inactive Animator, and Rebind restarts
        /// the shell animation from its start.
        /// </summary>
        public void StatusShellEffect( bool _enabled )
        {
            isFishProtectingByShell = _enabled;
            fishShellPrefab.SetActive(_enabled);
            fishShellPrefab.GetComponentInChildren<Animator>(true).Rebind();
        }

        /// <summary>
        /// A fixed blink of 1.2 s with 0.4 s fades.
        /// </summary>
        public void PlaySuperFoodEffect()
        {
            StartCoroutine(PlayBlinkEffect(1.2f, 0.4f));
        }
        googlyEyes fishEyes;
        public void StatusSolarFlareEffect(bool _enabled)
        {
            fishEyes.CloseEyes(_enabled);
        }

        public void StatusTeleportation( bool _enabled )
        {
        }

        public void ChangeFishSpritesToFlashShader( bool _enable )
        {
        }
        #endregion
        #region SkillSetter
        /// <summary>
        /// Reuses or adds the component. With a packet it takes the packet's radius and caster
        /// flag; without one, it uses radius 0 and treats the local player as not the caster.
        /// </summary>
        void ActivateSolarFlare( bool isMyPlayerCaster, SM_AREA_SKILL_CAST skillCastPacket, CharacterController caster = null )
        {
            SkillSolarFlare skill =
                ( SkillSolarFlare ) skills.Find( s => s.SkillType == SkillType.SOLAR_FLARE )
                                   ?? gameObject.AddComponent<SkillSolarFlare>();
            float cooldownTime = Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( SkillType.SOLAR_FLARE );
            if( skillCastPacket != null )
            {
                skill.SetSkillData( caster, isMyPlayerCaster, skillCastPacket.radius, cooldownTime );
            }
            else
            {
                skill.SetSkillData( caster, false, 0, cooldownTime );
            }

            skill.ActivateSkill();
            skills.Add( skill );
        }

        void ActivateDanceParty( bool isMyPlayerCaster, SM_AREA_SKILL_CAST skillCastPacket, CharacterController caster )
        {
            SkillDanceParty skill = ( SkillDanceParty ) skills.Find( s => s.SkillType == SkillType.DANCE_PARTY )
                                    ?? gameObject.AddComponent<SkillDanceParty>();
            float cooldownTime = Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( SkillType.DANCE_PARTY );
            if( skillCastPacket != null )
            {
                skill.SetSkillData( caster, isMyPlayerCaster, skillCastPacket.radius, cooldownTime );
            }
            else
            {
                skill.SetSkillData( caster, false, 0, cooldownTime );
            }

            skill.ActivateSkill();
            skills.Add( skill );
        }

        /// <summary>
        /// The packet is tested against both shapes. A sector packet is checked first and passes
        /// its heading and angle. A plain circle passes its radius with zero angles. Anything else
        /// gets zeros with the caster flag false.
        /// </summary>
        void ActivateConfusion( bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster )
        {
            SM_AREA_SKILL_CAST normalCircularCapacket = skillCastPacket as SM_AREA_SKILL_CAST;
            SM_CIRCLE_SECTOR_AREA_SKILL_CAST sectorCircularCapacket = skillCastPacket as SM_CIRCLE_SECTOR_AREA_SKILL_CAST;
            SkillConfusion skill =
                ( SkillConfusion ) skills.Find( s => s.SkillType == SkillType.CONFUSION )
                                   ?? gameObject.AddComponent<SkillConfusion>();
            float cooldownTime = Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( SkillType.CONFUSION );
            if( sectorCircularCapacket != null )
            {
                skill.SetSkillData( caster, isMyPlayerCaster, sectorCircularCapacket.radius, sectorCircularCapacket.heading, sectorCircularCapacket.angDeg, cooldownTime );
            }
            else if( normalCircularCapacket != null )
            {
                skill.SetSkillData( caster, isMyPlayerCaster, normalCircularCapacket.radius, 0f, 0f, cooldownTime );
            }
            else
            {
                skill.SetSkillData( caster, false, 0, 0, 0, cooldownTime );
            }

            skill.ActivateSkill();
            skills.Add( skill );
        }

        void ActivatePooExplosion( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillPooExplosion>( SkillType.POO_EXPLOSION_BOMB, isMyPlayerCaster, caster );
        }

        void ActivatePooElectric( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillPooElectric>( SkillType.POO_ELECTRIC_BOMB, isMyPlayerCaster, caster );
        }

        void ActivatePooSkill( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillPoo>( SkillType.POO, isMyPlayerCaster, caster );
        }

        void ActivateInvisibilitySkill( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            Debug.LogFormat("===== ActivateInvisibilitySkill : isMyPlayerCaster {0} | effectTime {1} =====", isMyPlayerCaster, effectTimeInSec);
            ActivateBaseSkill<SkillInvisible>( SkillType.INVISIBLE, isMyPlayerCaster, caster, effectTimeInSec );
        }

        void ActivateShellSkill( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillShell>( SkillType.SHELL, isMyPlayerCaster, caster, effectTimeInSec );
        }

        void ActivateFishHook( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillHook>( SkillType.PULL_HOOK, isMyPlayerCaster, caster );
        }

        /// <summary>
        /// The end frame defaults to the current render frame. Only a packet whose exact runtime
        /// type is SM_CAST_ACTIVE_SKILL supplies its own end frame; subclasses do not match the
        /// GetType check.
        /// </summary>
        void ActivateLivingShadow( bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster )
        {
            SkillLivingShadow skill = ( SkillLivingShadow ) skills.Find( s => s.SkillType == SkillType.LIVING_SHADOW );
            if( skill == null )
            {
                skill = gameObject.AddComponent<SkillLivingShadow>();
                skills.Add( skill );
            }
            int skillEndFrame = MonoSingleton<WorldService>.Instance.CurrentRenderFrame;
            if( skillCastPacket != null && skillCastPacket.GetType() == typeof( SM_CAST_ACTIVE_SKILL ) )
            {
                skillEndFrame = ((SM_CAST_ACTIVE_SKILL) skillCastPacket).endFrameId;
            }
            skill.SetSkillData( skillEndFrame, caster, isMyPlayerCaster, Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( SkillType.LIVING_SHADOW ) );
            skill.ActivateSkill<SkillLivingShadow>();
        }

        /// <summary>
        /// Same find-or-add and end-frame rule as ActivateLivingShadow, for SUICIDE_ATTACK.
        /// </summary>
        void ActivateSuicideBomb( bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster )
        {
            SkillSuicideAttack skill = ( SkillSuicideAttack ) skills.Find( s => s.SkillType == SkillType.SUICIDE_ATTACK );
            if( skill == null )
            {
                skill = gameObject.AddComponent<SkillSuicideAttack>();
                skills.Add( skill );
            }
            int skillEndFrame = MonoSingleton<WorldService>.Instance.CurrentRenderFrame;
            if( skillCastPacket != null && skillCastPacket.GetType() == typeof( SM_CAST_ACTIVE_SKILL ) )
            {
                skillEndFrame = ((SM_CAST_ACTIVE_SKILL) skillCastPacket).endFrameId;
            }
            skill.SetSkillData( skillEndFrame, caster, isMyPlayerCaster, Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( SkillType.SUICIDE_ATTACK ) );
            skill.ActivateSkill<SkillSuicideAttack>();
        }

        void ActiveSuperSpeed( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillSuperSpeed>( SkillType.SPEED_UP, isMyPlayerCaster, caster, effectTimeInSec );
        }

        void ActivateFoodSpawner( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillSuperFood>( SkillType.FOOD_SPAWNER, isMyPlayerCaster, caster );
        }

        void ActivateShrinkDown( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillShrink>( SkillType.SHRINK, isMyPlayerCaster, caster, effectTimeInSec );
        }
        void ActivateBlowUp( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillBlowUp>( SkillType.BLOW_UP, isMyPlayerCaster, caster, effectTimeInSec );
        }

        void ActivateTeleportation( bool isMyPlayerCaster, CharacterController caster )
        {
            ActivateBaseSkill<SkillTeleportation>( SkillType.TELEPORTATION, isMyPlayerCaster, caster );
        }

        void ActivateSmokeSkill( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillSmoke>( SkillType.SMOKE, isMyPlayerCaster, caster );
        }

        void ActivateDashAttackSkill( bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillDashAttack>( SkillType.DASH_ATTACK, isMyPlayerCaster, caster );
        }

        void ActivateLureSkill(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec )
        {
            ActivateBaseSkill<SkillLure>(SkillType.LURE, isMyPlayerCaster, caster);
        }

        /// <summary>
        /// One component of T per skill type: an existing one is reused, and a new one is added to
        /// the GameObject and the list only once. The cooldown is fetched on every cast and passed
        /// before the effect time.
        /// </summary>
        void ActivateBaseSkill<T>( SkillType type, bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec = 0 ) where T : BaseSkill
        {
            T skill = ( T ) skills.Find( s => s.SkillType == type );
            if( skill == null )
            {
                skill = gameObject.AddComponent<T>();
                skills.Add( skill );
            }
            skill.SetSkillData( caster, isMyPlayerCaster, Singleton<ServiceSkills>.Instance.GetSkillCooldownInSeconds( type ), effectTimeInSec );
            skill.ActivateSkill<T>();
        }

        /// <summary>
        /// False when either the caster or the local character is unknown. Owners are compared, so
        /// a cast from any of the local player's fish counts.
        /// </summary>
        bool IsMyPlayerCaster( short casterId )
        {
            CharacterController casterCharacterController = MonoSingleton<CharacterManager>.Instance.GetCharacterController( casterId );
            if( casterCharacterController != null && MonoSingleton<CharacterManager>.Instance.MyCharacterController != null )
            {
                return casterCharacterController.OwnerId == MonoSingleton<CharacterManager>.Instance.MyCharacterController.OwnerId;
            }
            return false;
        }
        #endregion

        public void PlaySplitAnimation()
        {
            animationController.PlaySplitAnimation();
        }

        /// <summary>
        /// Setting IsAlive first runs onDisable, so skills and visuals are torn down before the
        /// controllers and the GameObject are destroyed.
        /// </summary>
        public void DestroyCharacter()
        {
            IsAlive = false;
            StopAllCoroutines();
            foreach( var animationController in EvolutionAnimationControllers)
            {
                animationController.DestroyCharacter();
            }
            Destroy( gameObject );
        }

        public void SetGameObjectName(string name)
        {
            gameObject.name = name;
        }
        /// <summary>
        /// Array index equals evolution id; Start and UpdateEvolution show only the entry matching
        /// the current evolution.
        /// </summary>
        public CharacterAnimationController[] EvolutionAnimationControllers;
    }
}
