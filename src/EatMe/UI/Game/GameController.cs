/*
 * Links game-wide services with the in-game HUD view. On initialization it applies the current
 * game state and subscribes to game state, leaderboard and game start events. When the view loads,
 * it wires the poop, split and thumbnail buttons and gives the view the CanPoop and CanSplit
 * checks. The HUD is enabled when the game state is TABLE and the stored world state is STARTED,
 * or when SetActive(true) is called. Enabling refreshes the split limit, seaweed, skill button,
 * button side and evolution bar; most other public methods forward values from gameplay code to
 * the view or the announcement service.
 */
using System;
using System.Linq;
using BranoVex.Audio;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Character;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameState;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Util;
using EatMe.CameraSystem;
using EatMe.Skills;
using Calleza.Enums;
using EatMe.SeaWeed;
using Calleza.Packets;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.UI.Game
{
    public class GameController : SingletonController<GameController, IGameView>
    {
        /// <summary>
        /// Upper bound on split pieces; it stays 4 until Enable reads the count from settings.
        /// </summary>
        private int _maxSplitAllowed = 4;
        /// <summary>
        /// Food a piece needs before the egg can be launched; it is 0 until UpdateSkillButton runs
        /// with a local character, so before that any non-negative count passes.
        /// </summary>
        private int _minFoodForSkill;

        /// <summary>
        /// Written only by OnGameStateChanged and read by OnGameStateUpdated; storing it does not
        /// enable anything by itself.
        /// </summary>
        private WorldGameState worldGameState;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Applied once with the state that is already current before subscribing, so the HUD
            // starts in step with it.
            OnGameStateUpdated(Singleton<GameStateService>.Instance.CurrentState);
            Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
            Singleton<GameService>.Instance.OnGameLeaderboardUpdated += OnGameLeaderboardUpdated;
            Singleton<GameService>.Instance.OnGameStarted += OnGameStarted;
        }

        protected override void LoadView()
        {
            base.LoadView();

            View.OnClickPoopEvent += OnClickPoop;
            View.OnClickSplitEvent += OnClickSplit;

            // The view calls these to ask whether the egg and split buttons may be used.
            View.CanPoop += CanPoop;
            View.CanSplit += CanSplit;

            View.OnRequestTakeThumbnailEvent += OnRequestTakeThumbnail;
        }

        /// <summary>
        /// Shows the disconnection popup through PopupManager, or hides it through the disconnect
        /// popup controller.
        /// </summary>
        protected void OnRequestDisconnectPopup(bool showPopup)
        {
            if (showPopup)
            {
                ShowDisconnectionGroup();
            }
            else
            {
                HideDisconnectionGroup();
            }
        }

        /// <summary>
        /// A new world state takes effect at the next OnGameStateUpdated; this call does not enable
        /// or disable the HUD.
        /// </summary>
        public void OnGameStateChanged(WorldGameState worldGameState)
        {
            this.worldGameState = worldGameState;
        }

        public void UpdateMaxSplitAllowedCount()
        {
            _maxSplitAllowed = GameDataContainer.SettingsData.maxSplicCount;
            Debug.Log("==========>maxSplicCount " + _maxSplitAllowed);
        }

        public void UpdateEvolutionProgressBar(int foodCount)
        {
            View.UpdateEvolutionProgressBar(foodCount);
        }

        private void Disable()
        {
            Debug.Log("GameController.Disable");

            // The announcement service is null-checked before use.
            if (MonoSingleton<AnnouncmentService>.Instance != null)
            {
                MonoSingleton<AnnouncmentService>.Instance.OnGameOver();
            }
        }

        private void Enable()
        {
            Debug.Log("GameController.Enable");

            // Each step reads current data, so re-enabling refreshes the HUD. If the selected fish
            // or its skill is not known yet, the skill and evolution steps subscribe to the fish
            // selection event and finish later.
            UpdateMaxSplitAllowedCount();
            HideDisconnectionGroup();
            MonoSingleton<SeaWeedSpawner>.Instance.UpdateSeaweedStates();
            UpdateSkillButton();
            UpdateControlUIType();
            UpdateEvolutionBarFishSetData();
        }

        public void UpdateScore(int score)
        {
            // The second argument is true except while the FIRST_GAME config flag is set.
            View.UpdateScore(score, !MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.FIRST_GAME));
        }

        public void UpdateCoins()
        {
            View.UpdateCoins((int) GameDataContainer.PlayerData.coin);
        }

        public void UpdateTimer(int time)
        {
            View.UpdateTimer(time);

            switch (Singleton<GameService>.Instance.GameType)
            {
                case GameType.TOURNAMENT:
				case GameType.DEATH_MATCH:
                    // In tournament and death match, every tick at 10 seconds or less plays the
                    // timer animation and the countdown sound and passes the time to the continue
                    // controller. At 0 both checks hold, so the last tick still plays the
                    // countdown before the continue prompt is hidden. Practice mode only shows the
                    // time.
                    if (time <= 10)
                    {
                        PlayTimerAnimation();
                        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.CountDown, false);
                        Singleton<GameContinueController>.Instance.UpdateTimer(time);
                    }
                    if (time <= 0)
                    {
                        Singleton<GameContinueController>.Instance.HideGameContinue();
                    }
                    break;

                case GameType.PRACTICE: break;
            }
        }

        public void ResetEvolutionProgressBar()
        {
            View.ResetEvolutionProgressBar();
        }

        public void ResetScore()
        {
            View.ResetScore();
        }

        public void EatFood(FoodType food)
        {
            // Only fish count toward the announcement tally; other food types do nothing here.
            if (food == FoodType.Fish)
            {
                MonoSingleton<AnnouncmentService>.Instance.AddFishCount();
            }
        }

        public void EatCoin(long eaterId, long coinId)
        {
            var character = MonoSingleton<CharacterManager>.Instance.GetCharacterController(eaterId);
            // Coins eaten by other characters, or with an unknown coin id, are ignored.
            if (character != null && character.IsMyPlayer)
            {
                var coin = CoinsSpawner.GetInstance().GetCoin(coinId);
                if (coin != null)
                {
                    MonoSingleton<AnnouncmentService>.Instance.EatCoin(coin.CoinType);
                    // The coin's world position is projected through the game camera, so the
                    // flying coin starts at its on-screen spot.
                    View.ShowCoinFlyingAnimation(coin.CoinType, MonoSingleton<ControllerCamera>.Instance.GameCamera.WorldToScreenPoint(coin.transform.position));
                }
            }
        }

        public void LeaderboardPositionChanged(int prev, int curr)
        {
            MonoSingleton<AnnouncmentService>.Instance.OnLeaderboardPositionChanged(prev, curr);
        }

        public void StatusSkillButton(bool _enabled, float cooldown = 0, float delay = 0)
        {
            View.StatusSkillButton(_enabled, cooldown, delay);
        }

        public void SetToggleSkillStatus(bool _enabled)
        {
            View.SetToggleSkillStatus(_enabled);
        }

        public void SetActiveSkillStatus(bool _enabled)
        {
            View.SetActiveSkillStatus(_enabled);
        }

        public void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec = 0f)
        {
            View.SetEffectTimeSkillStatus(_enabled, effectTimeInSec);
        }

        public void PlaySolarFlareAnimation(float totalDuration)
        {
            View.PlaySolarFlareAnimation(totalDuration);
        }

        public void UpdateEvolutionnTooltip()
        {
            View.UpdateEvolutionnTooltip();
        }

        public AnnouncmentController[] GetAnnouncmentControllers()
        {
            return View.GetAnnouncmentControllers();
        }

        public void SetActive(bool flag)
        {
            // The view is switched first, then Enable or Disable updates the rest.
            View.SetActive(flag);

            if (flag)
            {
                Enable();
            }
            else
            {
                Disable();
            }
        }

        private void PlayTimerAnimation()
        {
            View.PlayTimerAnimation();
        }

        private void OnClickPoop()
        {
            MonoSingleton<WorldService>.Instance.RequestEggPoop();
        }

        private void OnClickSplit()
        {
            MonoSingleton<WorldService>.Instance.RequestSplit();
        }

        private void ShowDisconnectionGroup()
        {
            MonoSingleton<PopupManager>.Instance.ShowDisconnectionPopup();
        }

        private void HideDisconnectionGroup()
        {
            PopupController<DisconnectPopupController>.Instance.Hide();
        }

        private bool CanSplit()
        {
            // Requires a local character and a split request that WorldService accepts.
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null && MonoSingleton<WorldService>.Instance.IsValidSplitRequest())
            {
                var splittedCharacters = MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(MonoSingleton<CharacterManager>.Instance.MyCharacterController.OwnerId);
                // Example: with the limit at 4 and four pieces already present, this check fails.
                var isBelowSplitLimit = splittedCharacters.Count() < _maxSplitAllowed;
                // One piece with enough food allows a split, but any piece inside a shell blocks
                // it, and so does a running skill timer.
                var weCanSplit = splittedCharacters.Any(character => character.FoodEatenCount >= GameDataContainer.WorldData.SplitFoodRequired);
                var weArentInShell = !splittedCharacters.Any(character => character.IsFishProtectingByShell);
                var skillsAreAvailable = !View.IsSkillTimerRunning;
                if (isBelowSplitLimit && weCanSplit && weArentInShell && skillsAreAvailable)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If the player pops in or when the cooldown is in progress, display the egg button on UI as disabled.
        /// When the egg is ready to be launched, display the egg button on the UI as enabled.
        /// </summary>
        private bool CanPoop()
        {
            // Also blocked while the view reports a cooldown.
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null && !View.IsCoolingDown && MonoSingleton<WorldService>.Instance.IsValidPoopEggRequest())
            {
                var splittedCharacters = MonoSingleton<CharacterManager>.Instance.GetAllSplitCharactersForOwner(MonoSingleton<CharacterManager>.Instance.MyCharacterController.OwnerId);
                // Same rules as splitting but without the piece limit: one piece reaching
                // _minFoodForSkill is enough, and any shelled piece blocks it.
                var weCanPoop = splittedCharacters.Any(character => character.FoodEatenCount >= _minFoodForSkill);
                var weArentInShell = !splittedCharacters.Any(character => character.IsFishProtectingByShell);
                if (weCanPoop && weArentInShell)
                    return true;
            }
            return false;
        }

        private void UpdateSkillButton()
        {
            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null)
            {
                var fishSkillType = MonoSingleton<CharacterManager>.Instance.MyCharacterController.FishSkillType;

                // With no skill yet, this waits for the next fish selection. The sbyte overload
                // unsubscribes itself before calling back in, so each subscription runs once.
                if (fishSkillType == SkillType.NONE)
                {
                    Singleton<FishCollectionService>.Instance.OnSelectedFishEvent += UpdateSkillButton;
                }
                else
                {
                    View.UpdateSkillButton(fishSkillType);
                }
            }

            if (MonoSingleton<CharacterManager>.Instance.MyCharacterController != null)
            {
                // The requirement is fetched even when the skill is NONE.
                _minFoodForSkill =
                    Singleton<ServiceSkills>.Instance.GetMinRequirementForSkill(MonoSingleton<CharacterManager>.Instance.MyCharacterController.FishSkillType);
            }
        }

        private void UpdateControlUIType()
        {
            // Any configured position other than LEFT passes false.
            var isLeft = MonoSingleton<ConfigService>.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION) == ButtonPositionType.LEFT;
            View.UpdateControlUIType(isLeft);
        }

        private void UpdateEvolutionBarFishSetData()
        {
            var selectedFishSet = Singleton<FishCollectionService>.Instance.GetSelectedFish();
            // Without a selected fish, the bar waits for the next selection event; the tooltip is
            // refreshed in both cases.
            if (selectedFishSet == null)
            {
                Singleton<FishCollectionService>.Instance.OnSelectedFishEvent += UpdateEvolutionBarFishSetData;
            }
            else
                View.UpdateEvolutionBarFishSetData(selectedFishSet);

            UpdateEvolutionnTooltip();
        }

        private void UpdateEvolutionBarFishSetData(sbyte fishId, sbyte skinId)
        {
            // One-shot handler: it removes itself first, then reads the service's SelectedFishSet
            // rather than the ids it receives.
            Singleton<FishCollectionService>.Instance.OnSelectedFishEvent -= UpdateEvolutionBarFishSetData;
            View.UpdateEvolutionBarFishSetData(Singleton<FishCollectionService>.Instance.SelectedFishSet);
        }

        private void UpdateSkillButton(sbyte fishId, sbyte skinId)
        {
            Singleton<FishCollectionService>.Instance.OnSelectedFishEvent -= UpdateSkillButton;
            UpdateSkillButton();
        }

        private void OnRequestTakeThumbnail()
        {
            Singleton<EveryplayService>.Instance.TakeThumbnail();
        }

        private void OnGameStateUpdated(Calleza.Enums.GameState gameState)
        {
            // Movement input is active only in the TABLE state, whatever the world state.
            Singleton<GameMovementController>.Instance.SetActive(gameState == Calleza.Enums.GameState.TABLE);

            // Any other combination disables the HUD and switches off the toggle, active and
            // effect-time skill indicators.
            if (gameState == Calleza.Enums.GameState.TABLE && worldGameState == WorldGameState.STARTED)
                Enable();
            else
            {
                Disable();
                SetToggleSkillStatus(false);
                SetActiveSkillStatus(false);
                SetEffectTimeSkillStatus(false);
            }
        }

        private void OnGameLeaderboardUpdated(SM_WORLD_LEADERBOARD packet)
        {
            View.UpdateGameLeaderboard(packet);
        }

        private void OnGameStarted()
        {
            // Takes the thumbnail one second after the game starts instead of right away.
            MonoSingleton<UnityTaskManager>.Instance.StartWaitForSeconds(1, OnRequestTakeThumbnail);
        }
    }
}
