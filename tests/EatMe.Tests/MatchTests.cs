using System.Collections.Generic;
using System.Linq;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Character;
using EatMe.Config;
using EatMe.FishEggs;
using EatMe.Food;
using EatMe.GameMode;
using EatMe.GameOver;
using EatMe.Mission;
using EatMe.Movement;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Game;
using EatMe.UI.Lobby_2_0;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandIn;
using Xunit;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMeTests
{
    [Collection("Game")]
    public class MatchTests
    {
        private readonly GameFixture game;
        /// <summary>
        /// Set by OnMatchEnd when the server announces the match's end; read in the game-over
        /// checks.
        /// </summary>
        private SM_DEATH_MATCH_END end;

        public MatchTests(GameFixture game)
        {
            this.game = game;
            // xUnit makes a new instance for each test, and each one registers itself, so end is
            // filled on the instance running the test.
            BranoVex.Network.Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        private void OnMatchEnd(SM_DEATH_MATCH_END packet)
        {
            end = packet;
        }

        [Fact]
        public void GuestPlaysAMatchEatingFoodThenSeesItsResultAndCoinsAndTheLobby()
        {
            var coins = game.Player.Coins;
            // Tap controls are needed for Steer, and joystick controls are put back at the end of
            // the test.
            PopupController<ControllerPopupSettings>.Instance.SetMovementControls(MovementType.TAP);
            // The fundamental rules come first, and their first phase runs before a tap.
            ConfigService.Instance.ResetCount(ConfigNames.SHOW_FUNDAMENTAL_RULES_COUNT);
            var errors = new List<string>();
            // Gathers errors that mention PopupView while the match starts, so popup failures
            // logged without throwing still fail the test.
            Application.LogCallback onLog = (text, trace, type) =>
            {
                if (type == LogType.Error && text.Contains("PopupView"))
                    errors.Add(text);
            };
            Application.logMessageReceived += onLog;
            var me = Play(GameType.DEATH_MATCH, () =>
            {
                Assert.True(Engine.RunUntil(() => PopupController<FundamentalRulesPopupController>.Instance.isVisible, 5));
                var rules = Object.FindObjectOfType<FundamentalRulesPopupView>();
                var secondPhase = LanguageManager.Instance.GetTextValue("FundamentalRules_Header_2");
                // The header reaching the second phase shows the first phase ran on its own,
                // before any tap.
                Assert.True(Engine.RunUntil(() => rules.headerText.text == secondPhase, 3), "the rules' first phase did not run");
            });
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
            var tap = Object.FindObjectOfType<TapControls>();
            // Steer always returns true, so this steers on each frame and ends once at least 10
            // pieces of food are eaten, within 15 seconds.
            Assert.True(Engine.RunUntil(() => Steer(tap, me) && me.FoodEatenCount >= 10, 15), "the fish ate too little");
            var view = Object.FindObjectOfType<GameView>();
            view.ButtonSplit.onClick.Invoke();
            // A split leaves two pieces of the player's fish.
            Assert.True(Engine.RunUntil(() => MonoSingleton<CharacterManager>.Instance.GetNumberOfSplits(game.Player.Id) == 2, 3), "no split");
            view.ButtonPoop.onClick.Invoke();
            // The poop button starts its cooldown and drops exactly one egg.
            Assert.True(Engine.RunUntil(() => view.IsCoolingDown && Object.FindObjectsOfType<ControllerFishEgg>().Length == 1, 3), "no egg");

            EndMatch(gameOver =>
            {
                var mine = Object.FindObjectsOfType<ResultContentView>().Single(r => r.nameText.text == game.Player.Name);
                Assert.Equal(game.Player.LastGameScore.ToString(), mine.sizeText.text);
                // At least the reward is added, since other gains in the match may add more.
                Assert.True(end.coinReward > 0 && game.Player.Coins >= coins + end.coinReward);
                Assert.Equal(end.coinReward.ToString(), gameOver.RewardPopupView.coinsText.text);
            });
            var topBar = Object.FindObjectsOfType<LobbyTopBarView>().Single();
            // Waits for the top bar to count up to the server's coins.
            Assert.True(Engine.RunUntil(() => topBar.coinText.text == game.Player.Coins.ToString(), 5), "the lobby shows " + topBar.coinText.text + " coins");
            PopupController<ControllerPopupSettings>.Instance.SetMovementControls(MovementType.JOYSTICK);
        }

        [Fact]
        public void AnEatenFishGetsTheContinueScreenWhereTooFewCoinsFallBackToAFreeResume()
        {
            var me = Play(GameType.DEATH_MATCH);
            var coins = game.Player.Coins;
            lock (game.Server.Sync)
                game.Player.Coins = GameDataContainer.ContinueCostCoin - 1;
            MatchWorldTests.EatenByABot(game, me);
            var view = Object.FindObjectOfType<GameContinueView>();
            // The respawn button still works without enough coins.
            Assert.True(view.RespawnButton.interactable);

            view.RespawnButton.onClick.Invoke();
            var characters = MonoSingleton<CharacterManager>.Instance;
            Assert.True(Engine.RunUntil(() => characters.MyCharacterController != null, 5), "the fish did not come back");
            Assert.False(GameContinueController.Instance.IsShowing);
            // Coins unchanged after the resume: the free resume took nothing.
            Assert.Equal(GameDataContainer.ContinueCostCoin - 1, game.Player.Coins);
            game.Player.Coins = coins;
            EndMatch();
        }

        /// <summary>
        /// From the lobby: play, the mode, the first games' tutorial popups skipped; returns the
        /// player's fish once the match has started.
        /// </summary>
        internal static CharacterController Play(GameType mode, System.Action beforeTutorialSkipped = null)
        {
            Object.FindObjectsOfType<LobbyStartPlayPageView>().Single().playButton.onClick.Invoke();
            // One frame so the mode selection popup exists before it is looked up.
            Engine.RunFrame();
            Object.FindObjectOfType<ModeSelectionPopupView>().ModeBoxViews[mode].OnJoinButtonClicked();
            beforeTutorialSkipped?.Invoke();
            var characters = MonoSingleton<CharacterManager>.Instance;
            // SkipTutorial returns true, so on each frame it closes whichever tutorial popup shows
            // while the wait goes on for the fish.
            Assert.True(Engine.RunUntil(() => SkipTutorial() && characters.MyCharacterController != null, 20), "no fish in the match");
            return characters.MyCharacterController;
        }

        /// <summary>
        /// Waits for the match's end and its game-over screen, skips its intro and taps through it
        /// back to the lobby.
        /// </summary>
        private static void EndMatch(System.Action<GameOverView> check = null)
        {
            var shown = false;
            // Subscribed before the match ends, so the animation's completion cannot be missed.
            GameOverController.Instance.OnMatchOverAnimationCompletedEvent += () => shown = true;
            Assert.True(Engine.RunUntil(() => GameOverController.Instance.IsShowing, 30), "the match did not end");
            var view = Object.FindObjectOfType<GameOverView>();
            // Tapping the screen skips the game-over intro.
            view.ScreenButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => shown, 5));
            check?.Invoke(view);
            view.ContinueButton.onClick.Invoke();
            view.RewardPopupView.claimButton.onClick.Invoke();
            // The lobby must be showing and loaded, and the game-over screen gone.
            Assert.True(Engine.RunUntil(() => GameFixture.InLobby && LobbyController.Instance.IsLobbyShowing && !GameOverController.Instance.IsShowing, 5));
            CloseLobbyPopups();
        }

        /// <summary>The popups the lobby shows on coming back from a match, closed as a player would.</summary>
        internal static void CloseLobbyPopups()
        {
            Assert.True(Engine.RunUntil(() =>
            {
                if (PopupController<QuestCompletePopupController>.Instance.isVisible)
                {
                    Object.FindObjectOfType<QuestCompletePopupView>().okButton.onClick.Invoke();
                }
                // The active popup is closed as the back button would close it, on each frame,
                // until none is showing or queued.
                PopupManager.Instance.ExecuteActivePopupAndroidBackButton();
                return !PopupManager.Instance.HasAnyPopupShowing && !PopupManager.Instance.HasQueuedPopupToShow;
            }, 10), "a popup stays open");
        }

        internal static bool SkipTutorial()
        {
            if (PopupController<FundamentalRulesPopupController>.Instance.isVisible)
            {
                var rules = Object.FindObjectOfType<FundamentalRulesPopupView>();
                // The background tap and then the next button take the rules popup past its last
                // step.
                rules.bgBtn.onClick.Invoke();
                rules.interfaceTutorialView.nextButton.onClick.Invoke();
            }
            if (PopupController<SplitTutorialPopupController>.Instance.isVisible)
            {
                Object.FindObjectOfType<SplitTutorialPopupView>().panelBtn.onClick.Invoke();
            }
            if (PopupController<SkillTutorialPopupController>.Instance.isVisible)
            {
                Object.FindObjectOfType<SkillTutorialPopupView>().panelBtn.onClick.Invoke();
            }
            return true;
        }

        /// <summary>Touches the screen on the side of the food nearest to the fish.</summary>
        internal static bool Steer(TapControls tap, CharacterController me)
        {
            // The nearest active food by squared distance; First fails if no food is active.
            var food = Object.FindObjectsOfType<FoodController>().Where(f => f.IsUsing)
                .OrderBy(f => (f.transform.position - me.transform.position).sqrMagnitude).First();
            var direction = ((Vector2)(food.transform.position - me.transform.position)).normalized;
            // Touches 600 pixels from the screen's centre, in the direction of that food.
            tap.OnPointerDown(new PointerEventData(null) { position = new Vector2(Screen.width / 2, Screen.height / 2) + direction * 600 });
            return true;
        }
    }
}
