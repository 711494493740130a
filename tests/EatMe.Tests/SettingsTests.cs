using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BranoVex.Audio;
using BranoVex.Auth;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.GameMode;
using EatMe.GameState;
using EatMe.Lobby;
using EatMe.Mission;
using EatMe.Movement;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using EatMe.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace EatMeTests
{
    [Collection("Game")]
    public class SettingsTests
    {
        private readonly GameFixture game;
        private readonly ConfigService config = MonoSingleton<ConfigService>.Instance;

        public SettingsTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>The quest popup the lobby shows on entry, closed as the player would.</summary>
        private static void CloseQuestPopup()
        {
            // Closes every open quest view; when none is open the loop simply does nothing.
            foreach (var quests in Object.FindObjectsOfType<QuestPopupView>())
                quests.closeButton.onClick.Invoke();
        }

        private static SettingsView OpenSettings()
        {
            // Single fails the test unless exactly one top bar exists, catching a lobby built
            // twice.
            Object.FindObjectsOfType<LobbyTopBarView>().Single().setting.onClick.Invoke();
            // One frame lets the settings view be created before it is looked up.
            Engine.RunFrame();
            return Object.FindObjectsOfType<SettingsView>().Single();
        }

        /// <summary>What the game logs while the action and the frames after it run.</summary>
        private static List<string> Logged(Action action, Func<List<string>, bool> until)
        {
            var lines = new List<string>();
            // Only the message text is kept; stack and log type are ignored by every matcher.
            Application.LogCallback log = (text, stack, type) => lines.Add(text);
            Application.logMessageReceived += log;
            action();
            // Frames run until the predicate holds, so lines logged after the action are collected
            // too; it gives up after ten seconds.
            Assert.True(Engine.RunUntil(() => until(lines), 10));
            Application.logMessageReceived -= log;
            return lines;
        }

        [Fact]
        public void ChosenVolumesAndControlsAreKeptAndSentInTheNextPlay()
        {
            // Baseline count of this analytics event, so the check below does not depend on
            // earlier tests.
            var sent = game.Server.AnalyticsCount(game.Player.Id, "MUSIC_VOLUME_STATE_UPDATED");
            var view = OpenSettings();
            Assert.Equal(string.Format(LanguageManager.Instance.GetTextValue("GenericSetting_PlayerId"), game.Player.Id), view.PlayerIDText.text);
            view.SliderMusic.value = 0.25f;
            view.SliderSound.value = 0.5f;
            // Tap-to-move on and always-move-off on are expected to be saved as TAP and False.
            view.ToggleTapToMove.isOn = true;
            view.ToggleAlwaysMoveOff.isOn = true;
            view.CloseButton.onClick.Invoke();

            // Prefs are stored as strings, so the volumes are compared by their printed form, such
            // as 0.25 and 0.5.
            Assert.Equal(new[] { "0.25", "0.5", "TAP", "False" }, new[] { "DEFAULT_MUSIC_VOLUME", "DEFAULT_SOUND_VOLUME", "DEFAULT_CONTROLS", "DEFAULT_ALWAYS_MOVE" }.Select(PlayerPrefs.GetString));
            var audio = MonoSingleton<AudioService>.Instance;
            Assert.True(audio.audioSourceBG1.isPlaying);
            Assert.Equal(new[] { 0.25f, 0.5f }, new[] { audio.audioSourceBG1.volume, audio.audioSourceSFX.volume });
            // Re-reading the config from PlayerPrefs shows the sound volume survives a reload, not
            // only the live audio source.
            config.Init();
            Assert.Equal(0.5f, config.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
            // Two more of these events than the baseline are expected once the sliders have moved.
            Assert.True(Engine.RunUntil(() => game.Server.AnalyticsCount(game.Player.Id, "MUSIC_VOLUME_STATE_UPDATED") == sent + 2));

            CM_PLAY play = null;
            // Keeps the first CM_PLAY only; later packets leave it unchanged.
            Action<GameServer.Connection, Packet> received = (connection, packet) => play = play ?? packet as CM_PLAY;
            game.Server.PacketReceived += received;
            LobbyController.Instance.RequestPlayGame(false, true);
            Assert.True(Engine.RunUntil(() => GameStateService.Instance.CurrentState == GameState.TABLE));
            game.Server.PacketReceived -= received;
            // Both flags false match the tap control and always-move off chosen above.
            Assert.False(play.isJoystick || play.alwaysMove);
            GameService.Instance.RequestQuit();
            Assert.True(Engine.RunUntil(() => GameFixture.InLobby));
            CloseQuestPopup();
            // The defaults are restored for the tests after this one, which share the same game.
            config.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, MovementType.JOYSTICK);
            config.SetPlayerPref(ConfigNames.DEFAULT_ALWAYS_MOVE, true);
        }

        [Fact]
        public void ANewPlayersLobbyTutorialRunsStepByStepToItsEnd()
        {
            var steps = new[] { ConfigNames.SETUP_PLAYER_NAME, ConfigNames.ATTEMPTED_LOGIN_SOCIAL, ConfigNames.TUTORIAL_LOBBY_WELCOME_TOOLTIP, ConfigNames.TUTORIAL_LETS_BATTLE_CALLOUT };
            foreach (var step in steps)
                config.DeletePlayerPref(step);
            config.Init();
            CloseQuestPopup();

            var setup = PopupController<SetupNameTutorialPopupController>.Instance.GetComponentInChildren<SetupNameTutorialPopupView>(true);
            Assert.True(Engine.RunUntil(() => setup.inputNameView.gameObject.activeInHierarchy));
            setup.inputNameView.inputField.text = "Nemo";
            setup.inputNameView.enterBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => setup.chooseControlView.gameObject.activeInHierarchy));
            setup.chooseControlView.joystickBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => game.Player.Name == "Nemo"));

            var socialLogin = PopupController<GenericPopupController>.Instance;
            // The quest popup may come back with the battle page before the social sign-in's turn.
            Assert.True(Engine.RunUntil(() => { CloseQuestPopup(); return socialLogin.isVisible; }));
            // Tapping the popup's last button lets the tutorial move on to its next step.
            socialLogin.GetComponentInChildren<GenericPopupView>().ButtonsParent.GetComponentsInChildren<GenericButtonView>().Last().button.onClick.Invoke();

            Func<LobbyTutorialActionView> showing = () => Object.FindObjectsOfType<LobbyTutorialActionView>().SingleOrDefault();
            Assert.True(Engine.RunUntil(() => showing() != null));
            showing().GetComponentInChildren<Button>().onClick.Invoke();
            var page = Object.FindObjectsOfType<LobbyStartPlayPageView>().Single();
            // The tooltip moves under the play button once the welcome step is tapped; the play
            // button is tapped only then.
            Assert.True(Engine.RunUntil(() => showing() != null && showing().transform.parent == page.playButton.transform));
            page.playButton.onClick.Invoke();
            Assert.True(PopupController<ModeSelectionPopupController>.Instance.isVisible);
            // Closing the mode selection from outside ends the tutorial without starting a match.
            PopupController<ModeSelectionPopupController>.Instance.OnOuterButtonClicked();

            Engine.Run(1);
            Assert.Null(showing());
            Assert.False(PopupManager.Instance.HasAnyPopupShowing);
            // Every step pref deleted above must be set again once the tutorial finishes.
            Assert.All(steps, step => Assert.True(config.GetConfigBool(step)));
            Assert.Equal(MovementType.JOYSTICK, config.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS));
        }

        [Fact]
        public void ALockedLobbyPageShowsItsTooltipTillTapped()
        {
            // Tapping the locked tournament page opens its tooltip instead of the page.
            Object.FindObjectsOfType<LobbyBottomButtonView>().Single(b => b.stateType == LobbyBottomButtonState.Tournament).button.onClick.Invoke();
            var tooltip = Object.FindObjectsOfType<LobbyTutorialActionView>().Single();
            // Remaining battles to unlock: with an unlock count of 5 and 2 games played, the
            // tooltip reads 3, in its plural form.
            var remain = config.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_TOURAMENT) - GameDataContainer.PlayerData.PlayerStats.gamesPlayed;
            Assert.Equal(StringUtil.GetPluralString(string.Format(LanguageManager.Instance.GetTextValue("Tutorial_PAGE_TOURAMENT_TOOLTIP"), remain), remain),
                tooltip.GetComponentInChildren<Text>().text);
            tooltip.backgroundTap.onClick.Invoke();
            // A tap on the tooltip's background removes it.
            Assert.Empty(Object.FindObjectsOfType<LobbyTutorialActionView>());
        }

        [Fact]
        public void ShareRateUsAndSupportOpenWhatTheCodeBuilds()
        {
            var view = OpenSettings();
            var lines = Logged(() =>
            {
                view.RateUsObject.GetComponent<Button>().onClick.Invoke();
                view.SupportText.GetComponentInParent<Button>().onClick.Invoke();
                view.ShareObject.GetComponent<Button>().onClick.Invoke();
            }, l => l.Any(line => line.StartsWith("[Share]")));
            Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=YOUR_APP_ID", lines);
            // The support mail's body carries the URL-encoded player id.
            Assert.Contains(lines, line => line.StartsWith("Application.OpenURL: mailto:?subject=Calleza%20Eat%20Me%21%20Support&body=") && line.Contains("Player%20Id%3A%20" + game.Player.Id));
            Assert.Contains(lines, line => line.StartsWith("[Share]") && line.EndsWith(": Come to eat me! https://app.adjust.com/q9tybo"));
            // None of the three buttons leaves the settings popup showing.
            Assert.False(PopupController<ControllerPopupSettings>.Instance.isVisible);
        }

        [Fact]
        public void AGuestsRestoreTapShowsTheRestorePopupAndGrantsNothingAndFacebookTapLinksTheAccountPayingTheRewardOnce()
        {
            var account = game.Player;
            var coins = account.Coins;
            var shells = account.PremiumCurrency;
            var purchases = 0;
            // Counts store purchases sent while the test runs; restoring as a guest must send
            // none.
            Action<GameServer.Connection, Packet> received = (connection, packet) => purchases += packet is CM_STORE_PURCHASE ? 1 : 0;
            game.Server.PacketReceived += received;
            try
            {
                var view = OpenSettings();
                view.RestorePurchaseObject.GetComponent<Button>().onClick.Invoke();
                var popup = PopupController<GenericPopupController>.Instance;
                Assert.True(popup.isVisible);
                var message = popup.GetComponentInChildren<GenericPopupView>();
                Assert.Equal(LanguageManager.Instance.GetTextValue("GenericPopup_RestorePurchaseTitle"), message.titleText.text);
                // The first button closes the restore popup.
                message.ButtonsParent.GetComponentsInChildren<GenericButtonView>()[0].button.onClick.Invoke();
                Assert.False(popup.isVisible);

                // Linked, the game signs in again as Facebook. The link goes out on the old connection
                // first, and the server takes it before the game goes on: the stand-in's threads could
                // let the new connection's sign-in, which closes the old one, come first.
                Logged(() =>
                {
                    view.FacebookLoginObject.onClick.Invoke();
                    Assert.True(Engine.RunUntil(() => LoginService.Instance.ConnectedToFacebook, 5));
                    // SpinUntil blocks without running frames, waiting on the server thread to
                    // record the bonus under its lock.
                    Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (game.Server.Sync) return account.ReceivedFbConnectBonus; }, 5000));
                }, l => l.Contains("[SM_MASTER_AUTH_RESPONSE] SUCCESS"));
                // The link bonus added once to the coins read before the test; matching exactly
                // shows it was not paid twice.
                var paid = coins + game.Server.Data.settings.FBConnectBonus;
                Assert.True(Engine.RunUntil(() => GameFixture.InLobby && GameDataContainer.PlayerData.coin == paid, 5));
                Assert.True(LoginService.Instance.IsLoggedInToFacebook);
                // The account is linked, not replaced: the signed-in account keeps its id.
                Assert.Equal(account.Id, game.Player.Id);
                Assert.NotNull(account.FacebookId);
                Assert.Equal(paid, account.Coins);
                Assert.Equal(shells, account.PremiumCurrency);
                Assert.Equal(0, purchases);
                // Once linked, the Facebook button is hidden.
                Assert.False(view.FacebookLoginObject.gameObject.activeSelf);
                view.CloseButton.onClick.Invoke();
            }
            finally
            {
                game.Server.PacketReceived -= received;
                // Runs even when an assertion fails, so later tests still start as the device's
                // guest.
                SignInAsGuestAgain();
            }
            CloseQuestPopup();
        }

        /// <summary>
        /// Back to the device's guest, as a first start signs in: the Facebook session ended and
        /// no saved sign-in type (LoginService keeps it in private state, so it is reset here).
        /// </summary>
        private void SignInAsGuestAgain()
        {
            var login = LoginService.Instance;
            login.DisconnectFacebook();
            PlayerPrefs.DeleteKey("LAST_LOGIN_TYPE");
            PlayerPrefs.DeleteKey("HAS_LOGGED_INTO_FB");
            // Reloads LoginService's saved sign-in type from the prefs just deleted, so its
            // private state matches a first start.
            typeof(LoginService).GetMethod("LoadLastLogin", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, null);
            typeof(LoginService).GetProperty("ConnectedToFacebook").SetValue(login, false);
            SignInTests.SignOut(game);
            login.Login();
            // Signing out then in again must bring the game back to the lobby.
            Assert.True(SignInTests.BackInLobby());
            Assert.False(login.IsLoggedInToFacebook);
        }

        [Fact]
        public void AnUnlockingBowlSchedulesItsNotificationAndOpeningItCancelsIt()
        {
            FishBowlTests.SetSlots(game, 1, 1, 2, -1, -1); // a new guest's bowls: the first, a common one, opens for a few shells
            // The first locked bowl among slots 0 to 3.
            var bowl = Enumerable.Range(0, 4).Select(FishBowlService.Instance.GetFishBowl).First(b => b.State == FishBowlSlotState.LOCKED);
            var alias = "UNLOCK_SLOT_" + bowl.SlotId + "_NOTIFICATION";
            Object.FindObjectOfType<LobbyStartPlayPageView>().FishBowlSlotViewPlaceholders[bowl.SlotId].GetComponentInChildren<FishBowlSlotView>().slotButton.onClick.Invoke();
            var popup = PopupController<FishBowlPopupController>.Instance.GetComponentInChildren<FishBowlPopupView>();
            // The notification type comes from the bowl's rarity and is part of the expected log
            // line.
            var type = FishBowlUtil.RarityTypeToLocalToficationType(bowl.Template.rarity);
            // Starting the unlock must schedule the slot's notification with that alias and type.
            Logged(popup.StartUnlockButton.onClick.Invoke, l => l.Any(line => line.StartsWith("Local notification " + alias + " (" + type + ") scheduled")));

            var rewards = PopupController<FishBowlRewardPopupController>.Instance;
            // Opening the bowl early must cancel the same notification.
            Logged(popup.OpenNowButton.onClick.Invoke, l => l.Contains("Local notification " + alias + " cancelled"));
            // The rewards and the fish part tutorial they show are tapped through.
            Assert.True(Engine.RunUntil(() =>
            {
                // Each frame taps through any tutorial tooltip and reward view until both the
                // reward popup and the tooltips are gone.
                foreach (var tutorial in Object.FindObjectsOfType<LobbyTutorialActionView>())
                    tutorial.GetComponentInChildren<Button>().onClick.Invoke();
                foreach (var view in rewards.GetComponentsInChildren<FishBowlRewardPopupView>())
                    view.CloseButton.onClick.Invoke();
                return !rewards.isVisible && !Object.FindObjectsOfType<LobbyTutorialActionView>().Any();
            }));
            // The bowl popup must be closed as well once its rewards are taken.
            Assert.False(PopupController<FishBowlPopupController>.Instance.isVisible);
        }
    }
}
