using System.Linq;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Character;
using EatMe.Config;
using EatMe.SeaWeed;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Lobby_2_0;
using UnityStandIn;
using Xunit;
using CharacterController = EatMe.Character.CharacterController;
using Object = UnityEngine.Object;

namespace EatMeTests
{
    /// <summary>What the server stand-in's match world holds and times, as the player meets it in a match.</summary>
    [Collection("Game")]
    public class MatchWorldTests
    {
        private readonly GameFixture game;
        private readonly CharacterManager characters = MonoSingleton<CharacterManager>.Instance;

        public MatchWorldTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void APlayerWhoCannotPayComesBackFreeWhenTheCountdownEndsInAMatchOfTheDataLength()
        {
            var coins = game.Player.Coins;
            var me = Play();
            lock (game.Server.Sync)
                game.Player.Coins = GameDataContainer.ContinueCostCoin - 1;
            Assert.True(Engine.RunUntil(() => { lock (game.Server.Sync) return game.Server.WorldOf(game.Player.Id).Frame >= game.Server.WorldOf(game.Player.Id).StartFrame + 50; }, 10));
            EatenByABot(game, me);
            Assert.False(Engine.RunUntil(() => characters.MyCharacterController != null, 4), "back before the countdown ended");
            Assert.True(Engine.RunUntil(() => characters.MyCharacterController != null, 6), "the fish did not come back");
            Assert.False(GameContinueController.Instance.IsShowing);
            Assert.Equal(GameDataContainer.ContinueCostCoin - 1, game.Player.Coins);
            Leave();
            game.Player.Coins = coins;
        }

        [Fact]
        public void AFishThatTouchesACoinEatsItAndThePlayerIsPaidItsValue()
        {
            Play();
            Calleza.Packets.CoinData coin;
            long coins;
            lock (game.Server.Sync)
            {
                var world = game.Server.WorldOf(game.Player.Id);
                coin = world.Coins.Values.First();
                coins = game.Player.Coins;
                world.Eaters.First(e => e.Owner.Id == game.Player.Id).Position = new System.Numerics.Vector2(coin.StartPosition.X, coin.StartPosition.Y);
            }
            var spawner = CoinsSpawner.GetInstance();
            Assert.NotNull(spawner.GetCoin(coin.CoinId));
            Assert.True(Engine.RunUntil(() => spawner.GetCoin(coin.CoinId) == null, 5), "the coin was not eaten");
            Assert.True(game.Player.Coins >= coins + coin.type);
            Assert.True(Engine.RunUntil(() => GameDataContainer.PlayerData.coin == game.Player.Coins, 3), "the game holds " + GameDataContainer.PlayerData.coin + " coins");
            Leave();
        }

        [Fact]
        public void ABigFishThatTouchesSeaWeedIsHeldForTheTrapTimeThenTheWeedIsGone()
        {
            var me = Play();
            Calleza.Packets.SeaWeedData weed;
            lock (game.Server.Sync)
            {
                var world = game.Server.WorldOf(game.Player.Id);
                weed = world.SeaWeeds.Values.First();
                var mine = world.Eaters.First(e => e.Owner.Id == game.Player.Id);
                mine.Food = 40;
                mine.Position = new System.Numerics.Vector2(weed.Position.X, weed.Position.Y);
            }
            var plants = MonoSingleton<SeaWeedSpawner>.Instance.GetAllSeaWeed();
            Assert.True(Engine.RunUntil(() => plants[weed.SeaWeedId].ElectricEffect.gameObject.activeSelf, 5), "the fish was not trapped");
            var at = me.transform.position;
            Engine.RunUntil(() => false, 1);
            Assert.True((me.transform.position - at).magnitude < 0.1f, "a trapped fish swam");
            Assert.True(Engine.RunUntil(() => !plants.ContainsKey(weed.SeaWeedId), game.Server.Data.match.seaWeedTrapSec + 1), "not released");
            Assert.True((me.transform.position - at).magnitude < 0.5f, "released too early");
            Assert.Equal(game.Server.Data.match.seaWeeds, plants.Count);
            Leave();
        }

        /// <summary>
        /// From the lobby: play a death match of the data's length, not the fixture's short one, so
        /// that it runs on however slowly the test goes; returns the player's fish.
        /// </summary>
        private CharacterController Play()
        {
            var length = game.Server.Options.MatchSeconds;
            game.Server.Options.MatchSeconds = 0;
            var me = MatchTests.Play(GameType.DEATH_MATCH);
            game.Server.Options.MatchSeconds = length;
            return me;
        }

        /// <summary>A bot made big swims onto the player's fish, made small and its shield off; waits for the continue screen.</summary>
        internal static void EatenByABot(GameFixture game, CharacterController me)
        {
            var id = game.Player.Id;
            lock (game.Server.Sync)
            {
                // None left when a roaming bot was first.
                var mine = game.Server.WorldOf(id).Eaters.FirstOrDefault(e => e.Owner.Id == id);
                if (mine != null)
                {
                    var bot = game.Server.WorldOf(id).Eaters.First(e => e.Owner.Account == null);
                    // Small enough for the bot: a fish's reach stops growing, so a large one is eaten by none.
                    mine.Food = 10;
                    mine.GodModeTill = 0;
                    bot.Food = 100;
                    bot.Position = mine.Position;
                }
            }
            Assert.True(Engine.RunUntil(() => !me.IsAlive && GameContinueController.Instance.IsShowing, 8), "no continue screen");
        }

        /// <summary>Out of the match as a player leaves it: eaten, then back from the continue screen.</summary>
        private void Leave()
        {
            EatenByABot(game, characters.MyCharacterController);
            var resumed = false;
            System.Action<GameServer.Connection, Packet> onPacket = (connection, packet) => resumed |= packet is CM_RESUME;
            game.Server.PacketReceived += onPacket;
            Object.FindObjectOfType<GameContinueView>().BackButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => GameFixture.InLobby && LobbyController.Instance.IsLobbyShowing, 5));
            // The continue screen's countdown ends with the match left: no resume from the lobby.
            Engine.RunUntil(() => resumed, ConfigService.Instance.GetConfigInt(ConfigNames.CONTINUE_COUNTDOWN_SEC) + 1);
            game.Server.PacketReceived -= onPacket;
            Assert.False(resumed, "the countdown resumed the match from the lobby");
            MatchTests.CloseLobbyPopups();
        }
    }
}
