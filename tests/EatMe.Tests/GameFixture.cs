using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.GameState;
using GameServer;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    /// <summary>
    /// One server stand-in and one game for the job tests: the game is started as example/ starts
    /// it and has reached the lobby; each test begins there and leaves the game there.
    /// </summary>
    public class GameFixture
    {
        public GameFixture()
        {
            var options = Options.Parse(new[]
            {
                "--auth-port", TestEnvironment.AuthPort.ToString(), "--master-port", TestEnvironment.MasterPort.ToString(),
                "--ws-port", TestEnvironment.WsPort.ToString(), "--config", TestEnvironment.ConfigPath, "--match-seconds", "20"
            });
            Server = new Game(GameData.Load(options.DataPath), options);
            Master = new MasterServer(Server, options);
            Master.Start();
            new AuthServer(Server, options).Start();
            Engine.LoadScene(Program.CreateScene);
            Assert.True(Engine.RunUntil(() => InLobby, 60), "the game did not reach the lobby");
        }

        public Game Server { get; private set; }

        public MasterServer Master { get; private set; }

        public static bool InLobby
        {
            get { return GameStateService.Instance.CurrentState == GameState.LOBBY && !LoadingController.Instance.isLoading; }
        }

        /// <summary>
        /// Gives the lobby's top bar time to count an earlier test's gain up to the player's coins
        /// and shells (it starts after a delay, and not while a popup is up, which holds it back).
        /// </summary>
        public static void TopBarSettled()
        {
            var bar = UnityEngine.Object.FindObjectOfType<LobbyTopBarView>();
            var data = EatMe.Scripts.GameData.GameDataContainer.PlayerData;
            Engine.RunUntil(() => bar.coinText.text == data.coin.ToString() && bar.diamondText.text == data.PremiumCurrency.ToString(), 3);
        }

        /// <summary>
        /// Runs example/ as a fresh game on its own device until it reaches the lobby (60 s at most)
        /// and then until the condition holds or lobbySeconds pass; returns its log. This game runs
        /// its frames meanwhile.
        /// </summary>
        public static string RunGame(string device, string prefs, Func<bool> done = null, double lobbySeconds = 10)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "EatMe.Example.dll"));
            start.ArgumentList.Add("--seconds");
            start.ArgumentList.Add("90");
            start.Environment["UNITY_STANDIN_DEVICE_ID"] = device;
            start.Environment["UNITY_STANDIN_PLAYERPREFS"] = prefs;
            start.Environment["UNITY_STANDIN_DATA_PATH"] = Path.Combine(TestEnvironment.Folder, device);
            var log = new StringBuilder();
            var inLobby = false;
            using (var child = new Process { StartInfo = start })
            {
                // Read as it comes, so the game never waits on a full pipe.
                child.OutputDataReceived += (sender, line) =>
                {
                    lock (log)
                    {
                        log.AppendLine(line.Data);
                        inLobby |= line.Data != null && line.Data.Contains("Updated game state: LOBBY");
                    }
                };
                child.Start();
                child.BeginOutputReadLine();
                Engine.RunUntil(() => inLobby || child.HasExited, 60);
                Assert.True(inLobby, "the game did not reach the lobby:\n" + log);
                Engine.RunUntil(done ?? (() => true), lobbySeconds);
                child.Kill();
                child.WaitForExit();
            }
            return log.ToString();
        }

        public static long SignedInAccount(string log)
        {
            return long.Parse(Regex.Match(log, "Successfully logged in account_id=(\\d+)").Groups[1].Value);
        }

        /// <summary>Sets the player's shells on the server and in the game, as the server sends them.</summary>
        public void SetShells(long shells)
        {
            lock (Server.Sync)
            {
                Player.PremiumCurrency = shells;
            }
            Server.SendTo(Player.Id, new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = shells });
            Assert.True(Engine.RunUntil(() => EatMe.Scripts.GameData.GameDataContainer.PlayerData.PremiumCurrency == shells, 5));
        }

        /// <summary>The server's account of the signed-in player.</summary>
        public Account Player
        {
            get { return Server.Accounts.Get(BranoVex.Network.Server.INSTANCE.AuthServer.AccountId); }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
