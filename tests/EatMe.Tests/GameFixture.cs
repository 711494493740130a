using Calleza.Enums;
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
                "--ws-port", TestEnvironment.WsPort.ToString(), "--config", TestEnvironment.ConfigPath
            });
            Server = new Game(GameData.Load(options.DataPath), options);
            new MasterServer(Server, options).Start();
            new AuthServer(Server, options).Start();
            Engine.LoadScene(Program.CreateScene);
            Assert.True(Engine.RunUntil(() => InLobby, 60), "the game did not reach the lobby");
        }

        public Game Server { get; private set; }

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
