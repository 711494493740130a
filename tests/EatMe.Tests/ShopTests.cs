/*
 * Drives the lobby shop through its buttons and checks each purchase against both the client
 * display and the fixture's server-side player record. Each test opens the shop page with
 * OpenShop. It acts by invoking click handlers and pumps the engine with Engine.RunUntil until a
 * condition holds or its limit runs out. It then switches back to the battle page with
 * BackToLobby, which also asserts that neither purchase popup was left open.
 */
using System.Linq;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using EatMe.UI.Lobby_2_0;
using UnityEngine;
using UnityEngine.Purchasing;
using TapjoyUnity;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    /// <summary>
    /// Being in the "Game" collection gives the class xUnit's shared GameFixture and keeps it from
    /// running in parallel with the other classes of that collection.
    /// </summary>
    [Collection("Game")]
    public class ShopTests
    {
        private readonly GameFixture game;

        public ShopTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void AGuestBuysADailyItemWithCoins()
        {
            // This takes the first visible daily item that is neither bought nor too dear. First
            // throws if there is none, which fails the test.
            var item = Items(OpenShop().DailyItemGrid).First(i => !i.IsItemAlreadyBought && i.Item.IsEnoughPrice);
            var coins = game.Player.Coins;
            // The inventory count is read under ten times the item id, cast to short, so an ItemId
            // of 7 is counted under 70.
            var itemId = (short)(item.Item.ItemId * 10);
            var count = PlayerGameDataService.Instance.GetItemCount(itemId);
            item.button.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => item.IsItemAlreadyBought, 10));
            // The expected text is the starting balance minus the price, so 1000 coins and a price
            // of 250 give "750".
            Assert.Equal((coins - (long)item.Item.ItemPrice).ToString(), TopBar.coinText.text);
            Assert.Equal(count + 1, PlayerGameDataService.Instance.GetItemCount(itemId));
            BackToLobby();
        }

        [Fact]
        public void ADailyItemBoughtIsOnSaleAgainWhenThePlayersDayChangesOnline()
        {
            var item = Items(OpenShop().DailyItemGrid).First();
            // Holding game.Server.Sync makes the change to the bought list and the daily shop push
            // one step for any other code that takes the same lock.
            lock (game.Server.Sync)
            {
                game.Player.DailyBought.Add(item.Item.ProductId);
                game.Server.SendTo(game.Player.Id, game.Server.DailyShop(game.Player));
            }
            Assert.True(Engine.RunUntil(() => item.IsItemAlreadyBought, 5));
            // Nothing is sent after the day moves back, so the client must see the item on sale
            // again through the server noticing the day change on its own.
            lock (game.Server.Sync)
                game.Player.ShopDay = System.DateTime.Today.AddDays(-1); // the shop's day is over
            Assert.True(Engine.RunUntil(() => !item.IsItemAlreadyBought, 5), "still bought");
            BackToLobby();
        }

        [Fact]
        public void ARealMoneyPurchaseFailsUnpaidAndCreditsNothing()
        {
            var shells = game.Player.PremiumCurrency;
            Items(OpenShop().SeaShellsGrid).First().button.onClick.Invoke();
            var result = -1;
            // The handler is registered before the buy click. Since result starts at -1, any
            // finish code of zero or more ends the wait below.
            StoreBilling.OnPurchaseFinished += (id, code) => result = code;
            BuyCurrencyView.BuyButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => result >= 0, 5));
            Assert.Equal(StoreBilling.CAN_NOT_CONNECT, result);
            // A false result here means the shells never changed during the whole wait, so nothing
            // was credited late.
            Assert.False(Engine.RunUntil(() => game.Player.PremiumCurrency != shells, 1));
            Assert.Equal(shells.ToString(), TopBar.diamondText.text);
            BackToLobby();
        }

        [Fact]
        public void ARewardedVideoCreditsItsShells()
        {
            // The expected balance is the current shells plus the server setting for one watched
            // video.
            var shells = game.Player.PremiumCurrency + game.Server.Data.settings.shellsForWatchingVideo;
            OpenShop().GetFreeCoinByVideoBtn.onClick.Invoke();
            // The wait polls the client's own data. The next line then checks that the server
            // record agrees.
            Assert.True(Engine.RunUntil(() => GameDataContainer.PlayerData.PremiumCurrency == shells, 10));
            Assert.Equal(shells, game.Player.PremiumCurrency);
            BackToLobby();
        }

        [Fact]
        public void ATapjoyGiveawayCreditsItsCoins()
        {
            var coins = game.Player.Coins + 150;
            OpenShop().GetFreeCoinByTapjoyBtn.onClick.Invoke();
            // The test grants the 150 coins itself after the click, which matches the +150
            // expected above.
            TJPlacement.GrantReward("Reward", "Coins", 150);
            Assert.True(Engine.RunUntil(() => GameDataContainer.PlayerData.coin == coins, 10));
            Assert.Equal(coins, game.Player.Coins);
            BackToLobby();
        }

        [Fact]
        public void ABuyWithTooLittleCurrencyOpensNotEnoughAndSendsNothing()
        {
            Items(OpenShop().CoinsGrid).First(i => !i.Item.CanBuy()).button.onClick.Invoke();
            // The packet count is taken just before the buy click, so an unchanged count shows
            // that the click sent nothing.
            var sent = Server.INSTANCE.PacketsSent;
            BuyCurrencyView.BuyButton.onClick.Invoke();
            Assert.Equal(sent, Server.INSTANCE.PacketsSent);
            var notEnough = PopupController<NotEnoughCurrencyPopupController>.Instance;
            Assert.True(notEnough.isVisible);
            // Closing the popup lets BackToLobby's check on it pass.
            notEnough.ButtonClose.onClick.Invoke();
            BackToLobby();
        }

        private static BuyCurrencyPopupView BuyCurrencyView
        {
            get { return PopupController<BuyCurrencyPopupController>.Instance.GetComponentInChildren<BuyCurrencyPopupView>(); }
        }

        private static LobbyTopBarView TopBar
        {
            // Single throws if the scene holds no top bar or more than one.
            get { return Object.FindObjectsOfType<LobbyTopBarView>().Single(); }
        }

        /// <summary>
        /// Waits for the top bar to settle, switches to the shop page and runs one frame so the
        /// shop view exists before it is looked up.
        /// </summary>
        private static LobbyShopView OpenShop()
        {
            GameFixture.TopBarSettled();
            LobbyController.Instance.ChangePageFromOutside(PageType.SHOP);
            Engine.RunFrame();
            return Object.FindObjectsOfType<LobbyShopView>().Single();
        }

        /// <summary>
        /// Inactive cells are dropped, so only items the player can see are returned.
        /// </summary>
        private static LobbyShopItemView[] Items(LobbyShopItemGrid grid)
        {
            return grid.GetComponentsInChildren<LobbyShopItemView>().Where(i => i.gameObject.activeInHierarchy).ToArray();
        }

        private static void BackToLobby()
        {
            LobbyController.Instance.ChangePageFromOutside(PageType.BATTLE);
            Engine.RunFrame();
            Assert.False(PopupController<BuyCurrencyPopupController>.Instance.isVisible);
            Assert.False(PopupController<NotEnoughCurrencyPopupController>.Instance.isVisible);
        }
    }
}
