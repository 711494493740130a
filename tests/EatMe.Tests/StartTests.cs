using System.Linq;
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
    }
}
