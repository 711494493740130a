using System.Collections.Generic;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Analytics;
using EatMe.Character;
using EatMe.Config;
using EatMe.DeathEffect;
using EatMe.FishCollection;
using EatMe.FishEggs;
using EatMe.GameData;
using EatMe.GameOver;
using EatMe.Scripts.GameData;
using EatMe.SeaWeed;
using EatMe.Skills;
using EatMe.UI.Game;
using EatMe.World;
using UnityEngine;
using CharacterController = EatMe.Character.CharacterController;
using SkillType = EatMe.Skills.SkillType;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Scripts.Util
{
    /// <summary>
    /// The client side of the match world. Every world packet is kept, by its frame number, in a
    /// WorldFrameUpdate; the render frame advances at the world's FrameDuration, never past the
    /// newest frame the server has sent, and each frame's updates are handed in frame order to the
    /// fish, the food, coin, egg and sea weed spawners, the skills and the game-over service.
    /// It also sends the player's steering, split and egg requests.
    /// </summary>
    public class WorldService : MonoSingleton<WorldService>
    {
        /// <summary>
        /// How many frames the render may trail the newest server frame before it jumps ahead;
        /// after a stall the world catches up instead of replaying the delay.
        /// </summary>
        private const int MAX_FRAME_DELAY = 10;

        /// <summary>
        /// The caster id given to skills that an abnormal state switches on, so they count as cast
        /// by another fish.
        /// </summary>
        private const short NO_CASTER = -1;

        /// <summary>
        /// A move-toward point closer than this (squared world units) to the last one sent is not
        /// sent again.
        /// </summary>
        private const float MIN_POINT_CHANGE_SQR = 0.01f;

        private readonly FrameUpdatesContainer frameUpdates = new FrameUpdatesContainer();

        /// <summary>
        /// Each eater's abnormal states as last reported, to tell which ones began or ended.
        /// </summary>
        private readonly Dictionary<long, AbnormalStateType[]> eaterStates = new Dictionary<long, AbnormalStateType[]>();

        /// <summary>
        /// The skills cast in the frame being executed, so the abnormal states they cause in the
        /// same frame do not switch them on a second time.
        /// </summary>
        private readonly HashSet<KeyValuePair<long, SkillType>> castSkills = new HashSet<KeyValuePair<long, SkillType>>();

        private bool isWorldRunning;
        private int lastServerFrame;
        private float renderTimeMs;
        private WorldGameState worldGameState;

        private bool isDirectionSent;
        private Vector2 lastSentDirection;
        private bool isPointSent;
        private Vector2 lastSentPoint;
        private float lastMovementSendTime = float.MinValue;
        private float lastSplitRequestTime = float.MinValue;
        private float lastPoopEggRequestTime = float.MinValue;

        /// <summary>
        /// The frame the world is shown at.
        /// </summary>
        public int CurrentRenderFrame { get; private set; }

        /// <summary>
        /// The player's owner id in the world, which is the account's player id.
        /// </summary>
        public long PlayerId
        {
            get { return GameDataContainer.PlayerData.PlayerId; }
        }

        public bool IsPlayerAlive
        {
            get
            {
                var myCharacter = MonoSingleton<CharacterManager>.Instance.MyCharacterController;
                return isWorldRunning && myCharacter != null && myCharacter.IsAlive;
            }
        }

        /// <summary>
        /// The selected fish's level and experience when the player joined the match, before the
        /// match's rewards change them; the game-over screen counts up from these.
        /// </summary>
        public int FishLevel { get; private set; }
        public int FishExp { get; private set; }

        private float FrameDurationSec
        {
            get { return GameDataContainer.WorldData != null ? GameDataContainer.WorldData.FrameDuration / 1000f : 0f; }
        }

        private CharacterManager Characters
        {
            get { return MonoSingleton<CharacterManager>.Instance; }
        }

        /// <summary>
        /// The pooled spawners are objects of the game scene; when none is there, one is made.
        /// </summary>
        private CoinsSpawner Coins
        {
            get { return CoinsSpawner.GetInstance() ?? new GameObject("CoinsSpawner").AddComponent<CoinsSpawner>(); }
        }

        private FishEggSpawner FishEggs
        {
            get { return FishEggSpawner.GetInstance() ?? new GameObject("FishEggSpawner").AddComponent<FishEggSpawner>(); }
        }

        private FishDeathEffectSpawner DeathEffects
        {
            get { return FishDeathEffectSpawner.GetInstance() ?? new GameObject("FishDeathEffectSpawner").AddComponent<FishDeathEffectSpawner>(); }
        }

        protected override void Awake()
        {
            base.Awake();

            Server.INSTANCE.RegisterPacketListeners(this);
            Singleton<PlayerGameDataService>.Instance.OnPlayerCoinUpdated += OnPlayerCoinUpdated;
        }

        private void Update()
        {
            if (!isWorldRunning || GameDataContainer.WorldData == null)
            {
                return;
            }

            AdvanceRenderFrame();
            ExecuteDueFrameUpdates();
        }

        #region frames

        public bool HasFrameUpdate(long frame)
        {
            return frameUpdates.Get(frame) != null;
        }

        /// <summary>
        /// The update kept for the frame, made empty when there is none. The frame counts as sent
        /// by the server, so the render frame may advance to it.
        /// </summary>
        public WorldFrameUpdate getOrCreateWorldFrameUpdate(long frame)
        {
            if (frame > lastServerFrame)
            {
                lastServerFrame = (int)frame;
            }
            return frameUpdates.GetOrCreateWorldFrameUpdate(frame);
        }

        /// <summary>
        /// One frame per FrameDuration of game time. Time is not banked while no newer frame has
        /// arrived, so a late frame does not make the world rush afterwards.
        /// </summary>
        private void AdvanceRenderFrame()
        {
            float frameDurationMs = Mathf.Max(1, GameDataContainer.WorldData.FrameDuration);

            renderTimeMs += Time.deltaTime * 1000f;
            while (renderTimeMs >= frameDurationMs && CurrentRenderFrame < lastServerFrame)
            {
                renderTimeMs -= frameDurationMs;
                CurrentRenderFrame++;
            }

            if (CurrentRenderFrame >= lastServerFrame)
            {
                renderTimeMs = Mathf.Min(renderTimeMs, frameDurationMs);
            }

            if (lastServerFrame - CurrentRenderFrame > MAX_FRAME_DELAY)
            {
                CurrentRenderFrame = lastServerFrame - MAX_FRAME_DELAY;
            }
        }

        /// <summary>
        /// Runs every kept update up to the render frame, oldest first; updates that arrived for a
        /// frame already shown run at once. Each update is removed before it runs.
        /// </summary>
        private void ExecuteDueFrameUpdates()
        {
            var dueUpdates = new List<WorldFrameUpdate>();
            frameUpdates.ForEach((frame, update) =>
            {
                if (frame <= CurrentRenderFrame)
                {
                    dueUpdates.Add(update);
                }
            });

            foreach (var update in dueUpdates)
            {
                if (!isWorldRunning)
                {
                    break;
                }
                frameUpdates.Remove(update.frame);
                ExecuteFrameUpdate(update);
            }
        }

        /// <summary>
        /// New fish come first, so that the rest of the frame can find them; the match end comes
        /// last. A frame that brings the player's fish back sets the game screen up for it.
        /// </summary>
        private void ExecuteFrameUpdate(WorldFrameUpdate update)
        {
            castSkills.Clear();

            bool hadMyCharacter = Characters.MyCharacterController != null;

            if (update.SpawnNewEater != null)
            {
                update.SpawnNewEater.ForEach(SpawnEaters);
            }

            if (update.EaterSplitActions != null)
            {
                Characters.SplitEater(update.EaterSplitActions);
                update.EaterSplitActions.ForEach(split => InitAbnormalStates(split.newEaters));
            }

            if (update.UpdateData != null)
            {
                ExecuteWorldUpdate(update.UpdateData);
            }

            if (update.Evolved != null)
            {
                update.Evolved.ForEach(Evolve);
            }

            if (update.EaterTrappedActions != null)
            {
                update.EaterTrappedActions.ForEach(trapped =>
                {
                    MonoSingleton<SeaWeedSpawner>.Instance.SeaWeedTrappedPlayer(trapped.seaWeedId, (short)trapped.eaterId);
                    Characters.SeaWeedEaten(trapped.eaterId);
                });
            }

            if (update.ResumeMovement != null)
            {
                update.ResumeMovement.ForEach(resume =>
                {
                    Characters.FreedFromSeaWeed(resume.eaterId);
                    MonoSingleton<SeaWeedSpawner>.Instance.DestroySeaWeed(resume.seaWeedId);
                });
            }

            if (update.SpawnNewFishEggs != null)
            {
                update.SpawnNewFishEggs.ForEach(spawn => FishEggs.SpawnNewFishEggs(spawn.fishEggs));
            }

            if (update.SpawnNewCoins != null)
            {
                update.SpawnNewCoins.ForEach(spawn => Coins.SpawnNewCoins(spawn.coins));
            }

            if (update.SkillCast != null)
            {
                update.SkillCast.ForEach(CastSkill);
            }

            if (update.SkillStateUpdates != null)
            {
                foreach (var stateUpdate in update.SkillStateUpdates.updates)
                {
                    UpdateAbnormalStates(stateUpdate.eaterId, stateUpdate.state);
                }
            }

            if (update.SolarFlare != null)
            {
                ExecuteSolarFlare(update.SolarFlare);
            }

            if (update.EaterLeft != null)
            {
                update.EaterLeft.ForEach(left =>
                {
                    eaterStates.Remove(left.eaterId);
                    Characters.RemoveCharacter(left.eaterId);
                });
            }

#pragma warning disable 612, 618
            if (update.GameOver != null)
            {
                Singleton<GameService>.Instance.OnGameOver();
            }
#pragma warning restore 612, 618

            if (update.DeathMatchEnd != null)
            {
                Singleton<GameService>.Instance.OnGameOver();
                Singleton<ServiceGameOver>.Instance.ExecuteDeatMatchEnd(update.DeathMatchEnd);
            }
            else if (!hadMyCharacter && Characters.MyCharacterController != null)
            {
                OnMyCharacterSpawned();
            }
        }

        /// <summary>
        /// A fish of the player that comes into a world with none of the player's pieces is the
        /// main one, which the camera and the controls follow.
        /// </summary>
        private void SpawnEaters(SM_EATER_SPAWNED packet)
        {
            var myEater = packet.eaters.FirstOrDefault(eater => eater.OwnerId == PlayerId);
            if (myEater != null && Characters.GetNumberOfSplits(PlayerId) == 0)
            {
                Characters.MyMainEaterId = myEater.EaterId;
            }

            Characters.SpawnEaters(packet.eaters);
            InitAbnormalStates(packet.eaters);
        }

        private void ExecuteWorldUpdate(SM_WORLD_FRAME_UPDATE packet)
        {
            Characters.UpdateEaterFrameData(packet.frame, packet.eaters);

            bool foodCountChanged = false;
            bool myFoodCountChanged = false;
            foreach (var eaterUpdate in packet.eaters)
            {
                var character = Characters.GetCharacterController(eaterUpdate.EaterId);
                if (character != null && character.FoodEatenCount != eaterUpdate.FoodCount)
                {
                    Characters.UpdateFoodCount(eaterUpdate.EaterId, eaterUpdate.FoodCount);
                    foodCountChanged = true;
                    myFoodCountChanged |= character.IsMyPlayer;
                }
            }

            foreach (var eaten in packet.eatenFood)
            {
                Characters.FoodEaten(eaten.eaterId, FoodType.Algea);
            }
            MonoSingleton<FoodSpawner>.Instance.RespawnEatenFood(packet.eatenFood.Select(eaten => (short)eaten.itemId).ToList(), packet.newFood);

            // The flying coins start where the coin was, so they go before the coin is removed.
            foreach (var eaten in packet.eatenCoins)
            {
                Singleton<GameController>.Instance.EatCoin(eaten.eaterId, eaten.itemId);
                Characters.FoodEaten(eaten.eaterId, FoodType.Coin);
                Coins.CoinEaten(eaten.itemId);
            }
            Coins.UpdateCoinFrameData(packet.frame, packet.coins);

            foreach (var eaten in packet.eatenFishEggs)
            {
                var victim = Characters.GetCharacterController(eaten.eaterId);
                if (victim != null)
                {
                    victim.BeBite();
                }
                FishEggs.RemoveFishEgg(eaten.itemId);
            }
            FishEggs.UpdateFishEggFrameData(packet.frame, packet.fishEggs);

            foreach (var eaten in packet.eatenEaters)
            {
                EatEater(eaten);
            }

            if (packet.newSeaWeeds.Length > 0)
            {
                MonoSingleton<SeaWeedSpawner>.Instance.SpawnSeaWeed(packet.newSeaWeeds);
            }

            if (foodCountChanged)
            {
                Characters.RefreshCharacterLayers();
            }

            if (myFoodCountChanged && Characters.MyCharacterController != null)
            {
                Singleton<GameController>.Instance.UpdateScore(Characters.GetTotalFoodEatenCountForOwner(PlayerId));
                Singleton<GameController>.Instance.UpdateEvolutionProgressBar(Characters.MyCharacterController.EvolutionFoodCount);
            }
        }

        /// <summary>
        /// A fish eating a piece of its own owner merges with it.
        /// </summary>
        private void EatEater(EaterEatData eaten)
        {
            var eater = Characters.GetCharacterController(eaten.eaterId);
            var eatenCharacter = Characters.GetCharacterController(eaten.eatenId);

            switch (eaten.type)
            {
                case EaterEatType.BITE:
                    if (eatenCharacter != null)
                    {
                        eatenCharacter.BeBite();
                    }
                    break;

                default:
                    if (eater != null)
                    {
                        bool isMerge = eatenCharacter != null && eatenCharacter.OwnerId == eater.OwnerId;
                        Characters.FoodEaten(eaten.eaterId, isMerge ? FoodType.Myself : FoodType.Fish);
                    }
                    eaterStates.Remove(eaten.eatenId);
                    Characters.GetEaten(eaten.eatenId, eaten.newPrimaryEaterId, eaten.eaterId);
                    break;
            }
        }

        /// <summary>
        /// Every piece of the owner takes the new evolution.
        /// </summary>
        private void Evolve(SM_EATER_EVOLVED packet)
        {
            Characters.GetAllSplitCharactersForOwner(packet.ownerId).ToList().ForEach(character => character.Evolve(packet.evolution));

            if (packet.ownerId == PlayerId)
            {
                Singleton<GameSessionAnalyticsService>.Instance.EvolveCount++;
                MonoSingleton<ConfigService>.Instance.AddCount(ConfigNames.EVO_IN_GAME_COUNT);
                Singleton<GameController>.Instance.UpdateEvolutionnTooltip();
            }
        }

        #endregion

        #region skills

        private void CastSkill(SM_SKILL_CAST packet)
        {
            var caster = Characters.GetCharacterController(packet.casterId);
            if (caster == null)
            {
                Debug.LogWarning("Skill cast by an eater that is not in the world: " + packet.casterId);
                return;
            }

            var skill = packet.skillType.ServerToClientSkillType();
            caster.ActivateSkill(skill, packet.casterId, packet);
            castSkills.Add(new KeyValuePair<long, SkillType>(caster.EaterId, skill));
        }

        /// <summary>
        /// A fish coming into the world shows the states it is already in.
        /// </summary>
        private void InitAbnormalStates(IEnumerable<EaterData> eaters)
        {
            foreach (var eater in eaters)
            {
                eaterStates.Remove(eater.EaterId);
                UpdateAbnormalStates(eater.EaterId, eater.state);
            }
        }

        private void UpdateAbnormalStates(long eaterId, AbnormalStateType[] newStates)
        {
            AbnormalStateType[] oldStates;
            if (!eaterStates.TryGetValue(eaterId, out oldStates))
            {
                oldStates = new AbnormalStateType[0];
            }
            eaterStates[eaterId] = newStates;

            var character = Characters.GetCharacterController(eaterId);
            if (character == null)
            {
                return;
            }

            foreach (var state in oldStates.Except(newStates))
            {
                SetAbnormalState(character, state, false);
            }
            foreach (var state in newStates.Except(oldStates))
            {
                SetAbnormalState(character, state, true);
            }
        }

        /// <summary>
        /// Shells and the solar flare glare show on the fish itself; every other state is the
        /// effect of a skill.
        /// </summary>
        private void SetAbnormalState(CharacterController character, AbnormalStateType state, bool active)
        {
            switch (state)
            {
                case AbnormalStateType.SHELL:
                case AbnormalStateType.SHELL_EAT_ALL:
                case AbnormalStateType.SHELL_EAT_FOOD:
                    character.StatusShellEffect(active);
                    break;

                case AbnormalStateType.SOLAR_FLARE:
                    character.StatusSolarFlareEffect(active);
                    break;

                default:
                    var skill = state.AbnormalStateToSkill();
                    if (!active)
                    {
                        character.DeactivateSkill(skill);
                    }
                    else if (!castSkills.Contains(new KeyValuePair<long, SkillType>(character.EaterId, skill)))
                    {
                        character.ActivateSkill(skill, NO_CASTER);
                    }
                    break;
            }
        }

        /// <summary>
        /// The blinded fish close their eyes until their SOLAR_FLARE state ends; the screen flashes
        /// when one of the player's pieces is blinded.
        /// </summary>
        private void ExecuteSolarFlare(SM_SOLAR_FLARE packet)
        {
            bool isMyPlayerAffected = false;
            foreach (var eaterId in packet.affectedEaterIds)
            {
                var character = Characters.GetCharacterController(eaterId);
                if (character != null)
                {
                    character.StatusSolarFlareEffect(true);
                    isMyPlayerAffected |= character.IsMyPlayer;
                }
            }

            if (isMyPlayerAffected)
            {
                Singleton<GameController>.Instance.PlaySolarFlareAnimation(packet.effectTimeInSec);
            }
        }

        #endregion

        #region packet listeners

        /// <summary>
        /// The start of a match: what an earlier match left is cleared and the world's food,
        /// coins, eggs and sea weed are laid out; the fish follow as spawn packets. The loading that
        /// the join request started ends here.
        /// </summary>
        [PacketListener]
        private void OnWorldInfo(SM_WORLD_INFO packet)
        {
            ClearWorld(true);

            GameDataContainer.WorldData = packet.WorldData;
            CurrentRenderFrame = packet.frame;
            lastServerFrame = packet.frame;
            renderTimeMs = 0;
            isDirectionSent = false;
            isPointSent = false;

            var selectedFish = Singleton<FishCollectionService>.Instance.SelectedFishSet;
            FishLevel = selectedFish != null ? selectedFish.Level : 0;
            FishExp = selectedFish != null ? selectedFish.Exp : 0;

            foreach (var parallaxScaler in FindObjectsOfType<ProCamera2DParallaxScaler>())
            {
                parallaxScaler.OnReceivedWorldData(packet.WorldData);
            }

            MonoSingleton<FoodSpawner>.Instance.SpawnFood(packet.food);
            Coins.SpawnExistingCoins(packet.coins);
            FishEggs.SpawnExistingFishEggs(packet.fishEggs);
            MonoSingleton<SeaWeedSpawner>.Instance.SpawnSeaWeed(packet.seaWeeds);

            Singleton<GameController>.Instance.ResetScore();
            Singleton<GameController>.Instance.ResetEvolutionProgressBar();
            Singleton<GameController>.Instance.UpdateCoins();

            isWorldRunning = true;
            Singleton<LoadingController>.Instance.LoadCompleted();
        }

        [PacketListener]
        private void OnWorldGameState(SM_WORLD_GAME_STATE packet)
        {
            worldGameState = packet.state;
        }

        [PacketListener]
        private void OnWorldLeaderboard(SM_WORLD_LEADERBOARD packet)
        {
            if (isWorldRunning)
            {
                Characters.UpdateCrowns(packet);
            }
        }

        [PacketListener]
        private void OnWorldFrameUpdate(SM_WORLD_FRAME_UPDATE packet)
        {
            getOrCreateWorldFrameUpdate(packet.frame).UpdateData = packet;
        }

        [PacketListener]
        private void OnEaterSpawned(SM_EATER_SPAWNED packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.SpawnNewEater = Append(update.SpawnNewEater, packet);
        }

        [PacketListener]
        private void OnEaterLeft(SM_EATER_LEFT packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.EaterLeft = Append(update.EaterLeft, packet);
        }

        [PacketListener]
        private void OnEaterSplit(SM_EATER_SPLIT packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.EaterSplitActions = Append(update.EaterSplitActions, packet);
        }

        [PacketListener]
        private void OnEaterTrapped(SM_EATER_TRAPPED packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.EaterTrappedActions = Append(update.EaterTrappedActions, packet);
        }

        [PacketListener]
        private void OnEaterEvolved(SM_EATER_EVOLVED packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.Evolved = Append(update.Evolved, packet);
        }

        [PacketListener]
        private void OnResumeMovement(SM_RESUME_MOVEMENT packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.ResumeMovement = Append(update.ResumeMovement, packet);
        }

        [PacketListener]
        private void OnSpawnFishEgg(SM_SPAWN_FISH_EGG packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.SpawnNewFishEggs = Append(update.SpawnNewFishEggs, packet);
        }

        [PacketListener]
        private void OnSpawnCoin(SM_SPAWN_COIN packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.SpawnNewCoins = Append(update.SpawnNewCoins, packet);
        }

        [PacketListener]
        private void OnAbnormalStateUpdates(SM_ABNORMAL_STATE_UPDATES packet)
        {
            getOrCreateWorldFrameUpdate(packet.frame).SkillStateUpdates = packet;
        }

        [PacketListener]
        private void OnSolarFlare(SM_SOLAR_FLARE packet)
        {
            getOrCreateWorldFrameUpdate(packet.frame).SolarFlare = packet;
        }

        [PacketListener]
        private void OnSkillCast(SM_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnAreaSkillCast(SM_AREA_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnCircleSectorAreaSkillCast(SM_CIRCLE_SECTOR_AREA_SKILL_CAST packet)
        {
            AddSkillCast(packet);
        }

        [PacketListener]
        private void OnCastActiveSkill(SM_CAST_ACTIVE_SKILL packet)
        {
            AddSkillCast(packet);
        }

#pragma warning disable 612, 618
        [PacketListener]
        private void OnGameOver(SM_GAME_OVER packet)
        {
            getOrCreateWorldFrameUpdate(packet.frame).GameOver = packet;
        }
#pragma warning restore 612, 618

        private void AddSkillCast(SM_SKILL_CAST packet)
        {
            var update = getOrCreateWorldFrameUpdate(packet.frame);
            update.SkillCast = Append(update.SkillCast, packet);
        }

        private static List<T> Append<T>(List<T> list, T item)
        {
            if (list == null)
            {
                list = new List<T>();
            }
            list.Add(item);
            return list;
        }

        private void OnPlayerCoinUpdated()
        {
            if (isWorldRunning)
            {
                Singleton<GameController>.Instance.UpdateCoins();
            }
        }

        /// <summary>
        /// The player's fish (re)entered the world: the controls start from rest, the danger music
        /// watches the big fish again, and a started match shows its game screen.
        /// </summary>
        private void OnMyCharacterSpawned()
        {
            if (worldGameState == WorldGameState.STARTED && !Singleton<GameContinueController>.Instance.IsShowing)
            {
                Singleton<GameController>.Instance.SetActive(true);
            }

            Characters.UpdateBigFishDangerStates();
            Singleton<GameMovementController>.Instance.ResetMovementControl();
        }

        #endregion

        #region player requests

        /// <summary>
        /// Sent when the direction changes, at most once per world frame.
        /// </summary>
        public void UpdateDirection(Vector2 direction)
        {
            if ((isDirectionSent && direction == lastSentDirection) || !IsMovementSendDue())
            {
                return;
            }

            isDirectionSent = true;
            isPointSent = false;
            lastSentDirection = direction;
            lastMovementSendTime = Time.time;
            Server.INSTANCE.SendPacket(new CM_UPDATE_DIRECTION { direction = new NetVector2(direction.x, direction.y) });
        }

        /// <summary>
        /// Sent when the point moves, at most once per world frame.
        /// </summary>
        public void UpdateMoveTowardPoint(Vector2 point)
        {
            if ((isPointSent && (point - lastSentPoint).sqrMagnitude < MIN_POINT_CHANGE_SQR) || !IsMovementSendDue())
            {
                return;
            }

            isPointSent = true;
            isDirectionSent = false;
            lastSentPoint = point;
            lastMovementSendTime = Time.time;
            Server.INSTANCE.SendPacket(new CM_MOVE_TOWARD_POINT { point = new NetVector2(point.x, point.y) });
        }

        private bool IsMovementSendDue()
        {
            return isWorldRunning && Time.time - lastMovementSendTime >= FrameDurationSec;
        }

        /// <summary>
        /// A split may be asked for while the player has a fish in a running world, once per world
        /// frame.
        /// </summary>
        public bool IsValidSplitRequest()
        {
            return IsPlayerAlive && Time.time - lastSplitRequestTime >= FrameDurationSec;
        }

        public bool IsValidPoopEggRequest()
        {
            return IsPlayerAlive && Time.time - lastPoopEggRequestTime >= FrameDurationSec;
        }

        public void RequestSplit()
        {
            if (!IsValidSplitRequest())
            {
                return;
            }

            lastSplitRequestTime = Time.time;
            Server.INSTANCE.SendPacket(new CM_SPLIT());
            MonoSingleton<ConfigService>.Instance.AddCount(ConfigNames.SPLIT_IN_GAME_COUNT);
        }

        public void RequestEggPoop()
        {
            if (!IsValidPoopEggRequest())
            {
                return;
            }

            lastPoopEggRequestTime = Time.time;
            Server.INSTANCE.SendPacket(new CM_POOP_EGG());
            MonoSingleton<ConfigService>.Instance.AddCount(ConfigNames.USE_SKILL_IN_GAME_COUNT);
        }

        #endregion

        #region match flow

        /// <summary>
        /// After the player's last fish is eaten, and again when the interstitial that may stand in
        /// front of the continue screen closes; only while the player has no fish in a running
        /// world and the match has not ended.
        /// </summary>
        public void ShowGameContinue()
        {
            if (isWorldRunning && !IsPlayerAlive && !Singleton<GameOverController>.Instance.IsShowing)
            {
                Singleton<GameContinueController>.Instance.ShowGameContinue();
            }
        }

        /// <summary>
        /// Stops the world and clears every fish, pellet, coin, egg, sea weed and death effect of
        /// the match.
        /// </summary>
        public void ClearGame()
        {
            ClearWorld(false);
        }

        /// <summary>
        /// Leaves the match: the world is cleared and its screens hidden; when the server has
        /// already put the player in the lobby, the lobby is shown.
        /// </summary>
        public void BackToLobby()
        {
            ClearWorld(false);

            Singleton<GameController>.Instance.SetActive(false);
            Singleton<GameContinueController>.Instance.HideGameContinue();

            if (Singleton<EatMe.GameState.GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
            {
                Singleton<LobbyService>.Instance.OnRequestShowLobby();
            }
        }

        /// <summary>
        /// With forceCleanup everything goes at once and the fish stay pooled for the next match;
        /// otherwise the removal is spread over frames.
        /// </summary>
        private void ClearWorld(bool forceCleanup)
        {
            isWorldRunning = false;
            frameUpdates.Clear();
            eaterStates.Clear();
            castSkills.Clear();

            Characters.RemoveAllCharacters(forceCleanup);
            Characters.MyMainEaterId = -1;
            MonoSingleton<FoodSpawner>.Instance.RemoveAllFood(forceCleanup);
            Coins.RemoveAllCoins(forceCleanup);
            FishEggs.RemoveAllFishEggs(forceCleanup);
            MonoSingleton<SeaWeedSpawner>.Instance.RemoveAllSeaWeed(forceCleanup);
            DeathEffects.RemoveAllDeathEffects();
        }

        #endregion
    }
}
