/*
 * Keeps every fish controller the game has created in one list and drives them from server events:
 * spawn, split, eat, food count, per-frame movement and leaderboard. Dead entries stay in the list
 * with IsAlive false and are reused by fish id as a pool. All lookups by eater id go only to live
 * entries. The manager also tracks the local player's controller and the camera, and runs the
 * delayed death flow, danger music, sorting layers and crowns. RemoveAllCharacters sets a flag so
 * that RemoveCharacter destroys characters instead of pooling them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Achievement;
using EatMe.CameraSystem;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.Layering;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using EatMe.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Character
{
    public class CharacterManager : MonoSingleton<CharacterManager>
    {
        public CharacterController MyCharacterController { get; private set; }

        public const string MyPlayerOwnerIdKey = "MyPlayerOwnerId";

        public string MyPlayerOwnerId => PlayerPrefs.GetString(MyPlayerOwnerIdKey);

        public event Action<float> OnMyFishScaleUpdate;
        
        public event Action OnSpawnPlayerFish;

        /// <summary>
        /// Holds live and pooled (IsAlive false) characters together; code that scans it must
        /// filter on IsAlive.
        /// </summary>
        private readonly List<CharacterController> myCharacters = new List<CharacterController>();
        private Coroutine bigFishDanger = null;

        /// <summary>
        /// While true, RemoveCharacter destroys controllers and releases their prefabs instead of
        /// returning them to the pool.
        /// </summary>
        private bool IsRemovingAllCharacter;

        /// <summary>
        /// Owner ids crowned by the last leaderboard update, never including the local player, so
        /// their crowns can be cleared when they drop out.
        /// </summary>
        private List<long> Top4CharactersId;

        /// <summary>
        /// Set to the surviving split's eater id when the local main fish is eaten, and to -1 on
        /// death. MyCharacterDoesNotExists compares against it.
        /// </summary>
        public long MyMainEaterId;

        protected override void Awake()
        {
            base.Awake();

            MyCharacterController = null;
            Top4CharactersId = new List<long>();
        }

        /// <summary>
        /// A live entry with the same eater id is kept when its fish id matches and is pooled when
        /// it differs. A new controller then comes from the pool or from a fresh prefab instance.
        /// </summary>
        public void SpawnEaters(EaterData[] eaterDatas, Action onComplete = null, Transform parent = null)
        {
            foreach (var eaterData in eaterDatas)
            {
                var eater = myCharacters.Find(character => character.EaterId == eaterData.EaterId && character.IsAlive);

                if (eater != null && eater.FishId == eaterData.FishId)
                {
                    Debug.Log("Trying to spawn a eater id:" + eaterData.EaterId + " exists! ActiveSelf: " + eater.gameObject.activeSelf + " ActiveHeirarchy: " + eater.gameObject.activeInHierarchy + "Character fish id : " + eater.FishId + " Eater fish id : " + eaterData.FishId, eater.gameObject);
                    continue;
                }

                if (eater != null)
                {
                    Debug.Log("Trying to spawn a eater id:" + eaterData.EaterId + " exists! ActiveSelf: " + eater.gameObject.activeSelf + " ActiveHeirarchy: " + eater.gameObject.activeInHierarchy + "Character fish id : " + eater.FishId + " Eater fish id : " + eaterData.FishId, eater.gameObject);
                    RemoveCharacter(eater);
                    eater = null;
                }

                if (eater == null)
                {
                    eater = GetPooledCharacter(eaterData.FishId);

                    if (eater == null)
                    {
                        var fish = Instantiate(GetFishObject((FishType)eaterData.FishId));
                        myCharacters.Add(fish);
                        eater = fish;
                    }
                }

                eater.SetCrown(null);
                // Defaults to the manager's own transform when no parent is given.
                eater.transform.SetParent(parent?? transform);
                eater.InitializeCharacter(eaterData);
                
                // Only the first matching eater, or one whose id differs from MyMainEaterId,
                // becomes the local controller; later split pieces of the same owner do not take
                // it over.
                if (eater.OwnerId == WorldService.Instance.PlayerId && MyCharacterDoesNotExists())
                {
                    MyCharacterController = eater;
                    eater.gameObject.name = "MyPlayer";
                    Debug.Log("Spawning my character! : ("+ eater.transform.position.x + "," + eater.transform.position.y + ") FishName: " + (FishType)eaterData.FishId + " Id: " + eaterData.EaterId);
                    CameraLookAtMyCharacter();
                    
                    OnSpawnPlayerFish?.Invoke();
                }

                if (eater.IsMyPlayer)
                {
                    // More than one live piece means this spawn came from a split, so the split
                    // sound and animation play on the main controller.
                    if (GetNumberOfSplits(WorldService.Instance.PlayerId) > 1)
                    {
                        AudioService.Instance.PlaySoundFx(Sound.FishSplit);
                        MyCharacterController.PlaySplitAnimation();
                    }
                }
                
                // For the local fish this gives, for eater 7 and owner 3, "MyPlayer_7_3".
                eater.transform.name += "_" + eaterData.EaterId;
                eater.transform.name += "_" + eaterData.OwnerId;
            }

            // The achievement only records a new maximum, for example a stored 2 and a current 4
            // becomes 4, while a current 1 leaves it at 2.
            if (AchievementService.Instance.splitCount < GetNumberOfSplits(WorldService.Instance.PlayerId))
            {
                AchievementService.Instance.splitCount = GetNumberOfSplits(WorldService.Instance.PlayerId);
                AchievementService.Instance.UpdateSplitCount(GetNumberOfSplits(WorldService.Instance.PlayerId));
            }

            // Runs after all spawns so the new fish take part in the one sort.
            RefreshCharacterLayers();

            onComplete?.Invoke();
        }

        private CharacterController GetFishObject(FishType type)
        {
            return GameFishResources.Instance.GetPrefab(type).GetComponent<CharacterController>();
        }

        /// <summary>
        /// MyCharacterController is assigned before the check, so an unknown id leaves it null as
        /// well as logging the error.
        /// </summary>
        public void UpdateMyCharacter(long eaterId)
        {
            MyCharacterController = GetCharacterController(eaterId);
            if (MyCharacterController != null)
            {
                MyCharacterController.transform.name = "MyPlayer_" + MyCharacterController.EaterId + "_" + MyCharacterController.OwnerId;
                CameraLookAtMyCharacter();
            }
            else
            {
                Debug.LogError("Trying to set my character to " + eaterId + " failed. Fish doesn't exist");
            }
        }

        /// <summary>
        /// Runs after the death delay. It pools the fish, disables game input, clears the local ids
        /// and reports the remaining timer seconds as survival time, while the continue prompt
        /// waits two more seconds in its own coroutine.
        /// </summary>
        private void OnMyPlayerEaten()
        {
            RemoveCharacter(MyCharacterController);
            StartCoroutine(ShowAdsAfterTime(2f));

            GameController.Instance.SetActive(false);
            MyCharacterController = null;
            MyMainEaterId = -1;

            GameContinueController.Instance.UpdateSurvivalTime(EatMe.Scripts.Util.MonoSingleton<TimerMode>.Instance.RemainingSec);
        }

        public void SeaWeedEaten(long characterId)
        {
            var characterController = GetCharacterController(characterId);
            if (characterController != null)
            {
                characterController.EatSeaWeed();
            }
        }
        
        public void FreedFromSeaWeed(long characterId)
        {
            var characterController = GetCharacterController(characterId);
            if (characterController != null)
            {
                characterController.FreedFromSeaWeed();
            }
        }

        public void UpdateFoodCount(long characterId, short newFoodCount)
        {
            var eater = GetCharacterController(characterId);

            if (eater != null)
            {
                eater.UpdateFoodCount(newFoodCount);
                if (eater.IsMyPlayer)
                {
                    // With several split pieces the reported size is the largest target scale
                    // among them, for example scales 1.2 and 0.8 report 1.2.
                    float size = 0f;
                    if (GetNumberOfSplits(eater.OwnerId) > 1)
                    {
                        size = GetAllSplitCharactersForOwner(eater.OwnerId).ToList().Max(x => x.TargetScale);
                    }
                    else
                    {
                        size = eater.TargetScale;
                    }
                    
                    OnMyFishScaleUpdate?.Invoke(size);
                }
            }
        }
        public void FoodEaten(long characterId, FoodType foodEaten = FoodType.None)
        {
            var eater = GetCharacterController(characterId);
            if (eater != null)
            {
                eater.EatFood(foodEaten);
            }
        }

        public void GetEaten(long eatenId, long newPrimaryEaterId, long eaterId)
        {
            // Both the eaten fish and the eater are looked up before removal, because
            // RemoveCharacter makes the eaten one invisible to GetCharacterController.
            var eater = GetCharacterController(eatenId);

            if (eater != null)
            {
                long OwnerEaterId = 0;

                CharacterController eaterCharacter = GetCharacterController(eaterId);
                if (eaterCharacter != null)
                {
                    OwnerEaterId = eaterCharacter.OwnerId;
                }
                var mainEaterId = newPrimaryEaterId;
                // The death animation shows only when the fish is eaten by another player (the
                // owners differ); a fish merged back by its own owner's split does not show it.
                // An unknown eater gives owner 0.
                var eatenByAnotherPlayer = eater.OwnerId != OwnerEaterId;
                eater.BeEaten(eatenByAnotherPlayer);
                RemoveCharacter(eater);

                if (eater.IsMyPlayer)
                {
                    // A newPrimaryEaterId other than -1 means another split piece survives, so
                    // control moves to it instead of starting the death flow.
                    if (mainEaterId != -1)
                    {
                        MyMainEaterId = mainEaterId;
                        UpdateMyCharacter(mainEaterId);
                    }
                    else
                    {
                        StartCoroutine(LaunchDeathLogic(eaterCharacter));
                        
                        // 1.25 * 1000 is the same 1.25 used as the death delay in
                        // LaunchDeathLogic.
                        ControllerCamera.Instance.ShakeCamera(1.25f * 1000);
                        ControllerCamera.Instance.UnfollowCharacter();
                        AudioService.Instance.PlaySoundFx(Sound.FishBeingEaten);
                    }
                }
                else if (MyCharacterController == null && ControllerCamera.Instance.IsFollowoingCharacter(eater))
                {
                    ControllerCamera.Instance.FollowCharacter(GetCharacterController(eaterId));
                }
            }
        }
        
        /// <summary>
        /// The eater reference is the one captured when the fish was eaten, so after the delay the
        /// camera follows that object, not a fresh lookup.
        /// </summary>
        private IEnumerator LaunchDeathLogic(CharacterController eater)
        {
            yield return new WaitForSeconds(1.25f);

            OnMyPlayerEaten();

            if (eater != null)
            {
                ControllerCamera.Instance.FollowCharacter(eater);
            }
            else
            {
                Debug.LogWarning("My eater is null");
            }
        }

        public void SplitEater(IEnumerable<SM_EATER_SPLIT> packets)
        {
            foreach (var packet in packets)
            {
                // Existing pieces get their new food counts first, and FoodEaten with
                // FoodType.None triggers their eat handling, before the new pieces are spawned.
                packet.updatedEaters.ToList().ForEach(eater =>
				{
					UpdateFoodCount(eater.EaterId, eater.FoodCount);
					FoodEaten(eater.EaterId);
				});
	            SpawnEaters(packet.newEaters);
            }
        }

        public void UpdateEaterFrameData(long frame, IEnumerable<EaterMovementUpdateData> eaterUpdateData)
        {
            foreach (var eaterUpdate in eaterUpdateData)
            {
                var controller = GetCharacterController(eaterUpdate.EaterId);
                // Drops stale or repeated frames: with processedAtFrame 100, updates for frames 99
                // and 100 are ignored and 101 is applied.
                if (controller != null && controller.processedAtFrame < frame)
                {
                    controller.processedAtFrame = frame;
                    // Network coordinates become Unity vectors, and the end position gets z 0.
                    controller.UpdatePosition(new Vector2(eaterUpdate.StartPosition.X, eaterUpdate.StartPosition.Y), new Vector3(eaterUpdate.EndPosition.X, eaterUpdate.EndPosition.Y), new Vector2(eaterUpdate.Velocity.X, eaterUpdate.Velocity.Y));
                }
            }
        }

        public void RemoveCharacter(long uniqueId)
        {
            var controller = GetCharacterController(uniqueId);
            if (controller != null)
            {
                RemoveCharacter(controller);
            }
        }

        /// <summary>
        /// Outside a full removal this is the pool path: the fish is marked dead, renamed to its
        /// fish type and kept in, or re-added to, the list for reuse.
        /// </summary>
        private void RemoveCharacter(CharacterController controller)
        {
            if (controller != null)
            {
                controller.IsAlive = false;

                if (IsRemovingAllCharacter)
                {
                    GameFishResources.Instance.ReleasePrefab((FishType)controller.FishId);

                    if (myCharacters.Contains(controller))
                    {
                        myCharacters.Remove(controller);
                    }

                    controller.DestroyCharacter();
                }
                else
                {
                    controller.SetGameObjectName(((FishType)controller.FishId).ToString());
                    if (!myCharacters.Contains(controller))
                    {
                        myCharacters.Add(controller);
                    }
                }
            }
        }

        public CharacterController GetCharacterController(long characterId)
        {
            // Pooled entries may still hold old eater ids, which is why IsAlive is checked here.
            return myCharacters.FirstOrDefault(character => character.IsAlive && character.EaterId == characterId);
        }

        public void RemoveAllCharacters(bool forceRemove = false)
        {
            StartCoroutine(StartRemoveAllCharacters(forceRemove));
        }

        /// <summary>
        /// Without forceRemove, the whole list, pooled entries included, is copied, cleared and
        /// destroyed in batches of 10. With forceRemove the flag stays false, so only live fish are
        /// taken out and RemoveCharacter puts them back as pooled entries in a single batch.
        /// </summary>
        private IEnumerator StartRemoveAllCharacters(bool forceRemove)
        {
            IsRemovingAllCharacter = true && !forceRemove;
            MyCharacterController = null;

            ControllerCamera.Instance.UnfollowCharacter();
            var charactersToRemove = IsRemovingAllCharacter ? myCharacters.ToList() : myCharacters.Where(fish => fish.IsAlive).ToList();
            if (IsRemovingAllCharacter)
            {
                myCharacters.Clear();
            }
            else
            {
                charactersToRemove.ForEach(fish => myCharacters.Remove(fish));
            }

            yield return StartCoroutine(
                GameObjectUtil.ExecuteInBatches(
                    source: charactersToRemove,
                    operation: RemoveCharacter,
                    maxPerBatch: forceRemove ? int.MaxValue : 10,
                    objName: "Characters"));

            IsRemovingAllCharacter = false;
        }

        public int GetSmallestFoodCountForOwner(long ownerId)
        {
            var charactersForOwner = GetAllSplitCharactersForOwner(ownerId);
            // An owner with no live pieces returns 0 instead of letting Min throw on an empty
            // sequence.
            return charactersForOwner.Count() > 0 ? charactersForOwner.Min(character => character.FoodEatenCount) : 0;
        }

        public int GetAverageFoodEatenCountForOwner(long ownerId)
        {
            var charactersCount = GetAllSplitCharactersForOwner(ownerId).Count();
            // Both operands are ints, so the division already truncates: a total of 7 over 2
            // pieces gives 3.
            return charactersCount > 0 ? Mathf.FloorToInt(GetTotalFoodEatenCountForOwner(ownerId) / charactersCount) : 0;
        }

        public int GetTotalFoodEatenCountForOwner(long ownerId)
        {
            return myCharacters.Where(character => character != null && character.IsAlive && character.OwnerId == ownerId).Sum(character => character.FoodEatenCount);
        }

        /// <summary>
        /// Returns a lazy query over the list, so callers that may change the list take a ToList
        /// copy first.
        /// </summary>
        public IEnumerable<CharacterController> GetAllSplitCharactersForOwner(long ownerId)
        {
            return myCharacters.Where(character => character != null && character.IsAlive && character.OwnerId == ownerId);
        }

        public IEnumerable<CharacterController> GetAllCharacters()
        {
            return myCharacters.Where(character => character != null && character.IsAlive);
        }

        public int GetNumberOfSplits(long ownerId)
        {
            return myCharacters.Count(character => character != null && character.IsAlive && character.OwnerId == ownerId);
        }

        #region enemy detection

        /// <summary>
        /// Stops any running check before starting a new one, so only one loop at a time switches
        /// the music.
        /// </summary>
        public void UpdateBigFishDangerStates()
        {
            if (bigFishDanger != null)
            {
                StopCoroutine(bigFishDanger);
            }
            bigFishDanger = StartCoroutine(UpdateBigFishDangerState(0.75f));
        }

        private IEnumerator UpdateBigFishDangerState(float refreshInterval = 0.5f)
        {
            // Ends when the local fish is gone or dead, and then always restores the normal
            // background loop.
            while (MyCharacterController != null && MyCharacterController.IsAlive)
            {
                var myFishs = GetAllSplitCharactersForOwner(WorldService.Instance.PlayerId).ToList();
                var otherFishs = GetAllCharacters().Where(fish => !fish.IsMyPlayer).ToList();

                // Danger means some other player's fish counts as big against one of the local
                // pieces and is close to that same piece.
                var isBigFishClose = otherFishs.Any(bigfish => myFishs.Any(myFish => bigfish.IsBigFish(myFish) && myFish.IsBigFishClose(bigfish)));

                var bgSound = (isBigFishClose) ? Sound.BGDanger : Sound.BGNormal;
                // The loop is changed only when the wanted track is not already playing, so
                // repeated ticks do not restart it.
                if (!AudioService.Instance.IsBackgroundMusicPlaying(bgSound))
                {
                    AudioService.Instance.ChangeNormalAndDangerBGLoop(bgSound);
                }

                yield return new WaitForSeconds(refreshInterval);
            }

            AudioService.Instance.ChangeNormalAndDangerBGLoop(Sound.BGNormal);
        }
        #endregion

        public void RefreshCharacterLayers()
        {
            // Dead entries are sorted too and keep their indexes, but they get no layer.
            myCharacters.Sort((a, b) => a.Compare(b));
            // Index of the first live fish that can be trapped after sorting; -1 when there is
            // none.
            var biggerCharacterIndex = myCharacters.FindIndex(character => character != null && character.IsAlive && character.CanGetTrapped());
            for (var i = 0; i < myCharacters.Count; i++)
            {
                if (myCharacters[i] != null && myCharacters[i].IsAlive)
                {
                    var layer = GetLayerForCharacter(i, biggerCharacterIndex);
                    myCharacters[i].UpdateLayer(layer);
                }
            }
        }

        /// <summary>
        /// The local player's crown uses the packet's own position and points. Owners crowned last
        /// time but absent now lose their crown, and the others are crowned by their 1-based place
        /// in topPlayers, skipping owner 0 and the local player.
        /// </summary>
        public void UpdateCrowns(SM_WORLD_LEADERBOARD packet)
        {
            if (WorldService.Instance.IsPlayerAlive)
            {
                SetCharacterCrown(WorldService.Instance.PlayerId, packet.currentPlayerPosition, packet.currentPlayerPoints > 0);
            }

            var characterIdCopy = Top4CharactersId.ToArray();
            foreach (var top4CharacterId in characterIdCopy)
            {
                var top4Character = packet.topPlayers.FirstOrDefault(top => top.ownerId == top4CharacterId);
                if (top4Character == null)
                {
                    // The local player is skipped here because its crown was already set above.
                    if (top4CharacterId == WorldService.Instance.PlayerId)
                    {
                        continue;
                    }
                    SetCharacterCrown(top4CharacterId, 0, false);
                }
            }

            Top4CharactersId.Clear();
            for (var i = 0; i < packet.topPlayers.Length; i++)
            {
                var leader = packet.topPlayers[i];
                if (leader.ownerId != 0 && leader.ownerId != WorldService.Instance.PlayerId)
                {
                    Top4CharactersId.Add(leader.ownerId);
                    // A crown is shown only once the leader has points, so index 0 with 0 points
                    // gets rank 1 but no crown.
                    SetCharacterCrown(leader.ownerId, i + 1, leader.points > 0);
                }
            }
        }

        public void SetCharacterCrown(long player_id, int rank, bool hasAteAnyFish)
        {
            var characters = GetAllSplitCharactersForOwner(player_id).ToList();

            var crownSprite = GetCrownSprite(rank);
            // Every live split piece of the owner gets the same crown, or none.
            characters.ForEach(fish => fish.SetCrown(hasAteAnyFish ? crownSprite : null));
        }

        private Sprite GetCrownSprite(int rank)
        {
			return null;
        }

        /// <summary>
        /// Without a pivot, fish stack downward: index 0 gets -interval and index 2 gets -3 times
        /// interval. With a pivot at 2, indexes 0, 1, 2 and 3 get -3, -2, +1 and +2 times interval,
        /// so 0 is never used and the pivot gets the first layer above it.
        /// </summary>
        private int GetLayerForCharacter(int index, int biggerCharacterIndex)
        {
            var interval = RenderingLayers.SortingOrderInterval[0];

            if (biggerCharacterIndex < 0)
            {
                return -(index + 1) * interval; // going to display anyways, use normal numbers
            }

            var layerNumber = index < biggerCharacterIndex ? (index - biggerCharacterIndex - 1) : (index - biggerCharacterIndex + 1);

            layerNumber *= interval;
            return layerNumber;
        }

        private void PrintEaterData(string prefix, EaterData eater)
        {
            Debug.Log(prefix + " EaterID: " + eater.EaterId + " Name: " + eater.Name + " Food: " + eater.FoodCount + " Fish: " + eater.FishId);
        }

        private void CameraLookAtMyCharacter()
        {
            ControllerCamera.Instance.FollowCharacter(MyCharacterController);
        }

        /// <summary>
        /// True when no local controller exists or it is not the main eater recorded in
        /// MyMainEaterId.
        /// </summary>
        private bool MyCharacterDoesNotExists()
        {
            return MyCharacterController==null || (!MyCharacterController.EaterId.Equals(MyMainEaterId));
        }
        
        private class CharacterNotFoundException : Exception
        {
            public CharacterNotFoundException(string msg) : base(msg)
            {
            }
        }

        /// <summary>
        /// The continue prompt is shown only if, after the wait, the game is still in the TABLE
        /// state and the game-over screen is not open.
        /// </summary>
        private IEnumerator ShowAdsAfterTime(float time)
        {
            GameController.Instance.SetActive(false);
            yield return new WaitForSeconds(time);

            Debug.Log("Game state:" + GameStateService.Instance.CurrentState);

            if (GameStateService.Instance.CurrentState == Calleza.Enums.GameState.TABLE && !GameOverController.Instance.IsShowing)
            {
                WorldService.Instance.ShowGameContinue();
            }
        }

        /// <summary>
        /// Returns null when no dead entry of that fish id exists, and SpawnEaters then creates a
        /// new instance.
        /// </summary>
        private CharacterController GetPooledCharacter(sbyte fishType)
        {
            return myCharacters.Find(fish => !fish.IsAlive && fish.FishId == fishType);
        }
    }
}
