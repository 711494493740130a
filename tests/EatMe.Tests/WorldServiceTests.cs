using System.Collections.Generic;
using System.Linq;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Character;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    /// <summary>
    /// The client's world as WorldService runs it from the frame packets, here sent by the test
    /// through the server stand-in's connection to the game.
    /// </summary>
    [Collection("Game")]
    public class WorldServiceTests
    {
        /// <summary>
        /// Base frame number. Every frame in these tests is an offset from it.
        /// </summary>
        private const int F = 1000;
        private readonly GameFixture game;
        private readonly WorldService world = MonoSingleton<WorldService>.Instance;
        private readonly CharacterManager characters = MonoSingleton<CharacterManager>.Instance;

        public WorldServiceTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void FrameUpdatesApplyInFrameOrderEachAtItsOwnFrame()
        {
            Enter();
            // Sent newest first, so the world must sort updates by frame. Fish 1 spawns at F+1 at
            // the origin with 0 food, moves at F+2 with 1 food and at F+3 toward (3,3) with 2
            // food, and fish 2 eats it at F+6, reaching 31 food.
            Send(Frame(F + 6, new[] { Move(2, 3, 3, 3, 3, 31) }, new EaterEatData { eaterId = 2, eatenId = 1, newPrimaryEaterId = -1 }),
                Frame(F + 3, Move(1, 1, 2, 3, 3, 2)),
                Frame(F + 2, Move(1, 0, 0, 1, 2, 1)),
                new SM_EATER_SPAWNED { frame = F + 1, eaters = new[] { Spawn(1, 7, 0, 0, 0), Spawn(2, 8, 3, 3, 30) } });
            var seen = new Dictionary<int, string>();
            Assert.True(Engine.RunUntil(() =>
            {
                var fish = characters.GetCharacterController(1);
                // Records, for each render frame, fish 1's food count and position, or "none" when
                // it does not exist.
                seen[world.CurrentRenderFrame] = fish == null ? "none" : fish.FoodEatenCount + " " + fish.transform.position;
                return world.CurrentRenderFrame == F + 6;
            }, 5));
            // Traced: F has no fish yet; F+1 has 0 food at the origin; F+2 and F+3 show 1 and 2
            // food, with positions dropped because the fish is mid-move; by F+5 it has reached
            // (3,3), the end of the F+3 move; at F+6 it is gone.
            Assert.Equal(new[] { "none", "0 (0.0, 0.0, 0.0)", "1", "2", "2 (3.0, 3.0, 0.0)", "none" },
                new[] { seen[F], seen[F + 1], seen[F + 2].Split(' ')[0], seen[F + 3].Split(' ')[0], seen[F + 5], seen[F + 6] });
            Assert.Equal(31, characters.GetCharacterController(2).FoodEatenCount);
            Leave();
        }

        [Fact]
        public void SplitAndEggAreRefusedWhenThePlayersFishIsTooSmallOrGoneOrTheFrameAlreadyHasOne()
        {
            var me = game.Player.Id;
            // The match runs from F to F+1000, so it stays open throughout. The player's own fish
            // spawns with 2 food.
            Enter(new SM_WORLD_GAME_STATE { state = WorldGameState.STARTED, startFrame = F, endFrame = F + 1000, gameType = GameType.DEATH_MATCH },
                new SM_EATER_SPAWNED { frame = F + 1, eaters = new[] { Spawn(1, me, 0, 0, 2) } });
            Assert.True(Engine.RunUntil(() => characters.MyCharacterController != null, 5));
            var view = Object.FindObjectOfType<GameView>();
            var sent = new List<Packet>();
            // Keeps only split and egg requests, under a lock so that collecting them and the
            // assertion below do not overlap.
            System.Action<GameServer.Connection, Packet> received = (connection, packet) => { if (packet is CM_SPLIT || packet is CM_POOP_EGG) lock (sent) sent.Add(packet); };
            game.Server.PacketReceived += received;
            Engine.RunFrame();
            // With 2 food the fish is too small, so both buttons are off.
            Assert.False(view.ButtonSplit.interactable || view.ButtonPoop.interactable);

            // 12 food is enough here to enable both buttons.
            Send(Frame(F + 2, Move(1, 0, 0, 0, 0, 12)));
            Assert.True(Engine.RunUntil(() => view.ButtonSplit.interactable && view.ButtonPoop.interactable, 5));
            // Each button is pressed twice in one frame. Only one of each request may reach the
            // server, because a frame takes only one.
            view.ButtonSplit.onClick.Invoke();
            view.ButtonSplit.onClick.Invoke();
            view.ButtonPoop.onClick.Invoke();
            view.ButtonPoop.onClick.Invoke();

            Send(new SM_EATER_LEFT { frame = F + 3, eaterId = 1 });
            Assert.True(Engine.RunUntil(() => !world.IsPlayerAlive, 5));
            Engine.RunUntil(() => false, 0.5);
            // Presses after the fish has left must send nothing.
            view.ButtonSplit.onClick.Invoke();
            view.ButtonPoop.onClick.Invoke();
            Engine.RunUntil(() => false, 0.5);
            game.Server.PacketReceived -= received;
            Assert.Equal(new[] { "CM_SPLIT", "CM_POOP_EGG" }, sent.Select(p => p.GetType().Name));
            Assert.False(view.ButtonSplit.interactable || view.ButtonPoop.interactable);
            Leave();
        }

        [Fact]
        public void StateChangesWhileAPingAwaitsItsPongSendNoSecondPing()
        {
            var me = game.Player.Id;
            var pings = 0;
            System.Action<GameServer.Connection, Packet> received = (connection, packet) => { if (packet is CM_PING && connection.Account != null && connection.Account.Id == me) System.Threading.Interlocked.Increment(ref pings); };
            game.Server.PacketReceived += received;
            // Holding the server's lock keeps the first ping unanswered while the game changes
            // state.
            lock (game.Server.Sync) // the server answers no ping meanwhile
            {
                Assert.True(Engine.RunUntil(() => pings == 1, 5));
                // Entering the table and leaving it are two state changes made while that ping
                // still waits.
                Enter();
                Leave();
            }
            System.Threading.Thread.Sleep(500); // the server reads what the game sent meanwhile
            game.Server.PacketReceived -= received;
            Assert.Equal(1, pings);
        }

        /// <summary>The game at a table in a world at frame F, with a frame of 300 ms.</summary>
        private void Enter(params Packet[] more)
        {
            var data = game.Server.Data.world;
            // Size, split requirement and food radius come from the server's data. Only the frame
            // length is fixed.
            var info = new WorldData { WorldWidthAndHeight = data.WorldWidthAndHeight, FrameDuration = 300, SplitFoodRequired = data.SplitFoodRequired, DefaultFoodRadius = data.DefaultFoodRadius };
            Engine.RunFrame(); // else the frame that reads these could take a whole frame's time from a pause before
            // The table state comes first, then the world at frame F with no items, then any extra
            // packets in order.
            Send(new Packet[] { new SM_GAME_STATE { gameState = GameState.TABLE }, new SM_WORLD_INFO { WorldData = info, frame = F, food = new FoodData[0], coins = new CoinData[0], fishEggs = new FishEggData[0], seaWeeds = new SeaWeedData[0] } }.Concat(more).ToArray());
            Assert.True(Engine.RunUntil(() => EatMe.GameState.GameStateService.Instance.CurrentState == GameState.TABLE && world.CurrentRenderFrame == F, 5));
        }

        private void Leave()
        {
            Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
            Assert.True(Engine.RunUntil(() => EatMe.GameState.GameStateService.Instance.CurrentState == GameState.LOBBY, 5));
            // Called once the lobby state has arrived, so the world's characters are cleared
            // before the wait below.
            world.BackToLobby();
            Assert.True(Engine.RunUntil(() => GameFixture.InLobby && characters.GetAllCharacters().Count() == 0, 5));
            MatchTests.CloseLobbyPopups();
        }

        private void Send(params Packet[] packets)
        {
            foreach (var packet in packets)
            {
                // Sent one by one in the given order over the player's connection.
                game.Server.SendTo(game.Player.Id, packet);
            }
        }

        private static EaterData Spawn(long id, long owner, float x, float y, short food)
        {
            // Start and end positions are the same, so the eater spawns standing still.
            return new EaterData { EaterId = id, OwnerId = owner, state = new AbnormalStateType[0], StartPosition = new NetVector2(x, y), EndPosition = new NetVector2(x, y), FoodCount = food };
        }

        private static EaterMovementUpdateData Move(long id, float x, float y, float toX, float toY, short food)
        {
            return new EaterMovementUpdateData { EaterId = id, StartPosition = new NetVector2(x, y), EndPosition = new NetVector2(toX, toY), FoodCount = food };
        }

        private static SM_WORLD_FRAME_UPDATE Frame(int frame, params EaterMovementUpdateData[] eaters)
        {
            // A frame with movements only: nobody is eaten.
            return Frame(frame, eaters, new EaterEatData[0]);
        }

        private static SM_WORLD_FRAME_UPDATE Frame(int frame, EaterMovementUpdateData[] eaters, params EaterEatData[] eaten)
        {
            return new SM_WORLD_FRAME_UPDATE
            {
                frame = frame, eaters = eaters, coins = new CoinData[0], fishEggs = new FishEggData[0], eatenEaters = eaten, eatenFood = new ItemEatenData[0],
                newFood = new FoodData[0], eatenCoins = new ItemEatenData[0], eatenFishEggs = new ItemEatenData[0], newSeaWeeds = new SeaWeedData[0],
            };
        }
    }
}
