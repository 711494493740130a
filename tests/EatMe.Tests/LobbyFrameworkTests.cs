/*
 * Tests three lobby mechanisms one at a time, each inside the running game. It checks that
 * ConfigService takes a settings packet from the server but keeps a choice the player saved, that
 * PopupManager queues a second popup until the first one closes, and that the shop's grid view
 * reuses item views when fed fewer items. Each test puts back what it changed: saved preferences,
 * the server's settings and the real purchase configuration, so later tests see the lobby as
 * before.
 */
using System.Linq;
using System.Text.Json;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Config;
using EatMe.Mission;
using EatMe.Popup;
using EatMe.Scripts.Util;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace EatMeTests
{
    [Collection("Game")]
    public class LobbyFrameworkTests
    {
        private readonly GameFixture game;

        public LobbyFrameworkTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ConfigServiceTakesTheServerSettingsAndKeepsSavedChoices()
        {
            var config = MonoSingleton<ConfigService>.Instance;
            var options = new JsonSerializerOptions { IncludeFields = true };
            // A JSON round trip makes a separate copy, so the edits below leave the server's own
            // settings untouched; IncludeFields is needed because System.Text.Json skips fields by
            // default.
            var settings = JsonSerializer.Deserialize<SM_GAME_SETTINGS>(JsonSerializer.Serialize(game.Server.Data.settings, options), options);
            // Shifted so the value differs from the current one and its arrival can be waited for.
            settings.PoorConnectionMs = settings.PoorConnectionMs + 1234;
            settings.DefaultMusicVol = 0.9f;
            settings.DefaultSoundVol = 0.7f;
            // A saved music volume of 0.3 must win over the server's 0.9; with the sound volume's
            // saved value deleted, the server's 0.7 applies.
            config.SetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, 0.3f);
            config.DeletePlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME);
            try
            {
                game.Server.SendTo(game.Player.Id, settings);
                // This value changing shows the packet has been applied before the volumes are
                // read.
                Assert.True(Engine.RunUntil(() => config.GetConfigInt(ConfigNames.POOR_CONNECTION_MS) == settings.PoorConnectionMs, 10));
                Assert.Equal(0.3f, config.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
                Assert.Equal(0.7f, config.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
            }
            finally
            {
                config.DeletePlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME);
                // Sends the server's unchanged settings so later tests get the usual values back.
                game.Server.SendTo(game.Player.Id, game.Server.Data.settings);
            }
        }
    
        [Fact]
        public void PopupManagerQueuesAPopupAndShowsItWhenTheActiveOneCloses()
        {
            var manager = MonoSingleton<PopupManager>.Instance;
            var quests = PopupController<QuestPopupController>.Instance;
            var settings = PopupController<ControllerPopupSettings>.Instance;
            // Hidden first so the manager starts with the quest popup closed.
            quests.Hide();
            manager.QueueOpenPopup(settings);
            manager.QueueOpenPopup(quests);
            // The first popup queued shows at once; the second waits behind it.
            Assert.True(settings.isVisible);
            Assert.False(quests.isVisible);
            settings.Hide();
            Assert.True(quests.isVisible);
            quests.Hide();
            Assert.False(manager.HasAnyPopupShowing);
        }

        [Fact]
        public void GridViewFillsItsItemsAndReusesThem()
        {
            var shop = Object.FindObjectsOfType<LobbyShopView>().Single();
            // Three items priced 1, 2 and 3.
            var items = Enumerable.Range(1, 3).Select(i => new ShopItem { ProductId = "coins" + i, itemType = ProductType.CHIPS, ItemName = "Coins", ItemPrice = i, PriceCurrency = CurrencyType.DIAMOND }).ToArray();
            shop.UpdateItems(items);
            // The true argument includes inactive views, so hidden, reused views are counted too.
            var made = shop.CoinsGrid.grid.GetComponentsInChildren<LobbyShopItemView>(true);
            Assert.Equal(3, made.Count(v => v.gameObject.activeSelf));
            shop.UpdateItems(items.Take(1).ToArray());
            // After shrinking to one item, the same view instances remain: none were destroyed or
            // made anew.
            Assert.Equal(made, shop.CoinsGrid.grid.GetComponentsInChildren<LobbyShopItemView>(true));
            // Only the first view stays active; the other two are hidden, not removed.
            Assert.Equal(new[] { true, false, false }, made.Take(3).Select(v => v.gameObject.activeSelf));
            game.Server.SendTo(game.Player.Id, game.Server.PurchasesConfiguration());
            // The real purchase configuration refills the grid with more than one item.
            Assert.True(Engine.RunUntil(() => made.Count(v => v.gameObject.activeSelf) > 1, 10));
        }
    }
}
