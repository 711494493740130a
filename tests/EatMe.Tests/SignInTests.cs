using System;
using System.IO;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util;
using EatMe.Config;
using EatMe.GameState;
using SmartLocalization;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which lets them take turns with
    /// the fixture's one game and server.
    /// </summary>
    [Collection("Game")]
    public class SignInTests
    {
        private readonly GameFixture game;

        public SignInTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void FacebookRememberedAsTheLastSignInSignsInOnTheDevicesGuestWhoKeepsItsCoinsAndGetsTheConnectReward()
        {
            // A new device name for each run makes the server create a new guest account instead
            // of reusing one from an earlier test.
            var device = "signin-" + Guid.NewGuid().ToString("N");
            // Guest auth for the device runs before the game, so the test has the guest account in
            // hand and can seed its coins before the Facebook sign-in meets it.
            var guest = game.Server.Accounts.Get(long.Parse(ProtocolPeer.GuestAuth(device).GetProperty("account_id").GetString()));
            guest.Coins = 1234;
            var prefs = Prefs(device, "Facebook");
            // The bonus flag is the condition the run waits for, so the asserts below run only
            // after the server has granted the connect reward.
            var log = GameFixture.RunGame(device, prefs, () => guest.ReceivedFbConnectBonus);

            Assert.Contains("as Facebook", log);
            Assert.Equal(guest.Id, GameFixture.SignedInAccount(log));
            Assert.NotNull(guest.FacebookId);
            // The coins seeded before sign-in are kept and the bonus is added on top; with a bonus
            // of 500, 1234 would become 1734.
            Assert.Equal(1234 + game.Server.Data.settings.FBConnectBonus, guest.Coins);
            // The game writes the sign-in type back to its prefs file, so the next start would
            // remember Facebook again.
            Assert.Contains("\"LAST_LOGIN_TYPE\":\"Facebook\"", File.ReadAllText(prefs));
        }

        [Fact]
        public void GameCenterRememberedAsTheLastSignInReachesTheLobby()
        {
            var device = "signin-" + Guid.NewGuid().ToString("N");
            var log = GameFixture.RunGame(device, Prefs(device, "GAME_CENTER"));

            Assert.Contains("with Game Center access token", log);
            Assert.NotNull(game.Server.Accounts.Get(GameFixture.SignedInAccount(log)).GameCenterId);
        }

        [Fact]
        public void AClientBelowTheServersMinimumVersionGetsTheForcedUpdatePopupAndNoLobby()
        {
            // One above the client's own version makes this client just too old.
            game.Server.Options.MinClientVersion = ConfigService.Instance.Config.AuthConfig.ClientVersion + 1;
            try
            {
                SignOut(game);
                LoginService.Instance.Login();
                var popup = PopupController<GenericPopupController>.Instance;
                Assert.True(Engine.RunUntil(() => popup.isVisible, 10));
                var view = popup.GetComponentInChildren<GenericPopupView>();
                Assert.Equal(LanguageManager.Instance.GetTextValue("update_require_title"), view.titleText.text);
                // A further second with no lobby shows that the refused sign-in stays offline and
                // does not carry on once the popup is up.
                Engine.RunUntil(() => false, 1);
                Assert.Equal(Calleza.Enums.GameState.OFFLINE, GameStateService.Instance.CurrentState);
                Assert.False(Server.INSTANCE.IsConnected());

                view.ButtonsParent.GetComponentsInChildren<GenericButtonView>()[0].button.onClick.Invoke();
                Assert.False(popup.isVisible);
            }
            finally
            {
                // Set back before the closing sign-in. Otherwise that sign-in, and every later
                // test on the shared server, would be refused.
                game.Server.Options.MinClientVersion = 0;
            }
            // Leaves the game signed in and in the lobby for the next test.
            LoginService.Instance.Login();
            Assert.True(BackInLobby());
        }

        [Fact]
        public void WithEnableWebSocketTheClientSignsInOverWebSocketEachTime()
        {
            var closed = false;
            // Subscribed only in the outer finally, so it hears the last WebSocket closing at
            // sign-out and nothing earlier.
            Action heardClosed = () => closed = true;
            WebSocketWrapper.Instance.EnableWebSocket = true;
            try
            {
                // A WebSocket that cannot connect reports the failure, and the game gives up with the
                // can't-connect popup; signed out, its retry signs in again.
                bool? result = null;
                // `??` keeps only the first report, so a later success cannot hide the failed
                // attempt this block checks.
                Action<bool> first = connected => result = result ?? connected;
                var wsPort = game.Server.Options.WsPort;
                // A port taken from FreePort has nothing listening on it, so the WebSocket attempt
                // must fail.
                game.Server.Options.WsPort = TestEnvironment.FreePort();
                var cantConnect = PopupController<GenericPopupController>.Instance;
                try
                {
                    SignOut(game);
                    // Subscribed after the sign-out, so only the connection attempt made by this
                    // Login is recorded.
                    Server.INSTANCE.GetMasterServerConnection().OnConnectedEvent += first;
                    LoginService.Instance.Login();
                    Assert.True(Engine.RunUntil(() => result != null, 10));
                    Assert.False(result);
                    Assert.True(Engine.RunUntil(() => cantConnect.isVisible, 15));
                }
                finally
                {
                    Server.INSTANCE.GetMasterServerConnection().OnConnectedEvent -= first;
                    // Restored before the retry below, so the retry can reach the real WebSocket
                    // port.
                    game.Server.Options.WsPort = wsPort;
                }
                SignOut(game);
                // The popup's first button is the retry. It signs in again while the game is
                // signed out.
                cantConnect.GetComponentInChildren<GenericPopupView>().ButtonsParent.GetComponentsInChildren<GenericButtonView>()[0].button.onClick.Invoke();
                Assert.True(BackInLobby());
                // Two rounds show that each sign-in, not just the first, goes over WebSocket.
                for (var i = 0; i < 2; i++)
                {
                    SignOut(game);
                    LoginService.Instance.Login();
                    Assert.True(BackInLobby());
                    Assert.Equal("ws", game.Server.ConnectionOf(game.Player.Id).Kind);
                }
            }
            finally
            {
                WebSocketWrapper.Instance.OnDisconnectedFromServer += heardClosed;
                SignOut(game);
                // Turned off only after the sign-out, so that sign-out closes a WebSocket for the
                // handler to hear.
                WebSocketWrapper.Instance.EnableWebSocket = false;
            }
            // The game's WebSocket reader still runs: the last WebSocket's close, heard after the
            // sign-in over TCP, would end that connection.
            Assert.True(Engine.RunUntil(() => closed, 5), "the WebSocket was not heard closed");
            WebSocketWrapper.Instance.OnDisconnectedFromServer -= heardClosed;
            LoginService.Instance.Login();
            Assert.True(BackInLobby());
            Assert.Equal("tcp", game.Server.ConnectionOf(game.Player.Id).Kind);
        }

        [Fact]
        public void AnUpdatePromptAnsweredLaterIsNotShownAgainTheSameDay()
        {
            var rewards = game.Server.Data.rewards;
            var latest = rewards.latestClientVersion;
            // One above the client's version marks this client as out of date, which leads the
            // lobby to show an update prompt.
            rewards.latestClientVersion = ConfigService.Instance.Config.AuthConfig.ClientVersion + 1;
            try
            {
                SignOut(game);
                LoginService.Instance.Login();
                var popup = PopupController<GenericPopupController>.Instance;
                // The prompt appears once the game has reached the lobby, so the wait needs both
                // conditions.
                Assert.True(Engine.RunUntil(() => GameFixture.InLobby && popup.isVisible, 20));
                var view = popup.GetComponentInChildren<GenericPopupView>();
                Assert.Equal(LanguageManager.Instance.GetTextValue("update_available_title"), view.titleText.text);
                // The second button answers later. That stores the `last_update_later` key the
                // next sign-in checks.
                view.ButtonsParent.GetComponentsInChildren<GenericButtonView>()[1].button.onClick.Invoke();
                Assert.False(popup.isVisible);
                Assert.True(PlayerPrefs.HasKey("last_update_later"));

                SignOut(game);
                LoginService.Instance.Login();
                Assert.True(BackInLobby());
                // Half a second gives the prompt time to appear if it were going to.
                Engine.RunUntil(() => false, 0.5);
                Assert.False(popup.isVisible);
            }
            finally
            {
                rewards.latestClientVersion = latest;
            }
        }

        [Fact]
        public void LoggingOutAndSigningInAgainAsGuestReachesTheGuestsAccount()
        {
            var account = game.Player;
            SignOut(game);
            LoginService.Instance.Login();
            Assert.True(BackInLobby());
            // The same account object shows the guest sign-in reached the existing account rather
            // than a new guest.
            Assert.Same(account, game.Player);
        }

        [Fact]
        public void ADroppedConnectionShowsTheDisconnectPopupAndComesBackToTheLobby()
        {
            var popup = PopupController<DisconnectPopupController>.Instance;
            var hidden = false; // the reconnection can hide it within the frame that showed it
            Action onHidden = () => hidden = true;
            // Subscribed before the close, so a popup shown and hidden within one frame still
            // counts.
            popup.OnDisabled += onHidden;
            var dropped = game.Server.ConnectionOf(game.Player.Id);
            dropped.Close();
            Assert.True(Engine.RunUntil(() => popup.isVisible || hidden, 5));
            popup.OnDisabled -= onHidden;

            Assert.True(BackInLobby());
            // A different connection object shows the game reconnected instead of keeping the
            // closed one.
            Assert.NotSame(dropped, game.Server.ConnectionOf(game.Player.Id));
        }

        [Fact]
        public void AMasterUnreachableForAMomentAfterADropIsReconnectedToWithNoCantConnectPopup()
        {
            var cantConnect = PopupController<GenericPopupController>.Instance;
            var shown = false;
            // The master stops taking TCP connections, so the reconnection after the drop fails
            // for a while.
            game.Master.StopTcp();
            try
            {
                game.Server.ConnectionOf(game.Player.Id).Close();
                // The condition is always false, so this runs the full 3 s. `|=` latches whether
                // the can't-connect popup was visible in any frame.
                Engine.RunUntil(() => (shown |= cantConnect.isVisible) && false, 3);
            }
            finally
            {
                // Restarted after 3 s, before the reconnection's 10 s limit, so the retry can
                // still succeed.
                game.Master.StartTcp();
            }
            // The reconnection gives up 10 s after the drop.
            Assert.True(Engine.RunUntil(() => (shown |= cantConnect.isVisible) || (GameFixture.InLobby && Server.INSTANCE.IsConnected()), 5));
            Assert.True(BackInLobby());
            Assert.False(shown);
        }

        /// <summary>Logs out and waits until the game and the server have let the connection go.</summary>
        internal static void SignOut(GameFixture game)
        {
            // Read before logout, because the server's online check below needs it.
            var id = game.Player.Id;
            LoginService.Instance.Logout();
            Assert.True(Engine.RunUntil(() => GameStateService.Instance.CurrentState == Calleza.Enums.GameState.OFFLINE && !game.Server.IsOnline(id), 5));
            // A further half second lets late disconnect handling finish before the caller signs
            // in again.
            Engine.RunUntil(() => false, 0.5);
        }

        /// <summary>
        /// A lobby still showing the disconnect popup counts as not back, since a reconnection can
        /// still be under way there. The wait allows up to 20 s.
        /// </summary>
        internal static bool BackInLobby()
        {
            return Engine.RunUntil(() => GameFixture.InLobby && Server.INSTANCE.IsConnected()
                && !PopupController<DisconnectPopupController>.Instance.isVisible, 20);
        }

        /// <summary>A PlayerPrefs file for a fresh game that signed in with this type last time, as LoginService saves it.</summary>
        private static string Prefs(string device, string lastLoginType)
        {
            // The file is named after the device, so each test's fresh game reads its own prefs.
            // It holds only the last sign-in type.
            var path = Path.Combine(TestEnvironment.Folder, device + ".json");
            File.WriteAllText(path, "{\"strings\":{\"LAST_LOGIN_TYPE\":\"" + lastLoginType + "\"}}");
            return path;
        }
    }
}
