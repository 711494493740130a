/*
 * Checks start-up in two ways. The first test reads the shared guest's name and balances from the
 * lobby top bar. The second test launches a separate game run on a new device and watches the
 * server for that account's pings. It also checks that the run's log lacks the "Way too long"
 * message.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using BranoVex.Network.Packets;
using Calleza.Packets;
using GameServer;
using UnityEngine;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void GuestReachesTheLobbyWithNameAndCurrencyInTheTopBar()
        {
            var topBar = Object.FindObjectsOfType<LobbyTopBarView>().Single();
            var account = game.Player;
            GameFixture.TopBarSettled();
            Assert.Equal(account.Name, topBar.playerName.text);
            Assert.Equal(account.Coins.ToString(), topBar.coinText.text);
            Assert.Equal(account.PremiumCurrency.ToString(), topBar.diamondText.text);
        }

        [Fact]
        public void AFreshGamePingsFromTheLobbyAndOutlastsThePingWatchdogWithNoConnectionPopup()
        {
            // A concurrent dictionary lets the handler record accounts from whatever thread raises
            // PacketReceived.
            var pinged = new ConcurrentDictionary<long, bool>();
            System.Action<Connection, Packet> onPacket = (connection, packet) =>
            {
                // Only pings from connections with a signed-in account are counted.
                if (packet is CM_PING && connection.Account != null)
                    pinged[connection.Account.Id] = true;
            };
            // A new device id makes the run sign in as a new guest.
            var device = "start-" + System.Guid.NewGuid().ToString("N");
            game.Server.PacketReceived += onPacket;
            string log;
            try
            {
                // The stop condition is always false, so the game runs its whole limit of 13.
                log = GameFixture.RunGame(device, Path.Combine(TestEnvironment.Folder, device + ".json"), () => false, 13);
            }
            finally
            {
                // The handler is removed even if the run throws, so the shared server does not
                // keep it.
                game.Server.PacketReceived -= onPacket;
            }
            Assert.True(pinged.ContainsKey(GameFixture.SignedInAccount(log)));
            Assert.DoesNotContain("Way too long", log);
        }
    }
}
