// Part of the stand-in for the game's servers: one match world. Its frames run on a timer at the
// world's FrameDuration: WAITING while the bots join, COUNTDOWN, then STARTED until the end frame.
// Each started frame moves every eater (a player's toward its input, a bot plainly), lets eaters
// eat the food, coins, eggs and smaller eaters they touch, grows and evolves them by food count,
// lets sea weed catch the big fish that touch it, and sends the frame to the players in the world. Everything here runs under Game.Sync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public class World
    {
        private readonly Game game;
        private readonly MatchDef match;
        private readonly Random random = new Random();
        private readonly Timer timer;
        private readonly Dictionary<short, Vector2> food = new Dictionary<short, Vector2>();
        private readonly List<Egg> eggs = new List<Egg>();
        private readonly List<Packet> events = new List<Packet>();
        private readonly List<EaterEatData> eatenEaters = new List<EaterEatData>();
        private readonly List<ItemEatenData> eatenFood = new List<ItemEatenData>(), eatenEggs = new List<ItemEatenData>();
        private readonly List<FoodData> newFood = new List<FoodData>();
        private readonly List<ItemEatenData> eatenCoins = new List<ItemEatenData>();
        private readonly List<SeaWeedData> newSeaWeeds = new List<SeaWeedData>();
        private short nextFoodId, nextEggId, nextSeaWeedId;
        private long nextEaterId = 1, nextCoinId;

        public readonly GameType Type;
        public readonly WorldData Info;
        public readonly int CountdownFrame, StartFrame, EndFrame;
        public readonly List<WorldPlayer> Players = new List<WorldPlayer>();
        public readonly List<Eater> Eaters = new List<Eater>();
        public readonly Dictionary<long, CoinData> Coins = new Dictionary<long, CoinData>();
        public readonly Dictionary<short, SeaWeedData> SeaWeeds = new Dictionary<short, SeaWeedData>();
        public int Frame;
        public bool Ended;

        public World(Game game, GameType type)
        {
            this.game = game;
            match = game.Data.match;
            Info = game.Data.world;
            Type = type;
            CountdownFrame = Frames(match.waitingSec);
            StartFrame = CountdownFrame + Frames(match.countdownSec);
            EndFrame = StartFrame + Frames(game.Options.MatchSeconds > 0 ? game.Options.MatchSeconds : match.lengthSec[type.ToString()]);
            for (var i = 0; i < match.food; i++)
            {
                food[nextFoodId++] = RandomPoint();
            }
            for (var i = 0; i < match.coins; i++)
            {
                NewCoin();
            }
            for (var i = 0; i < match.seaWeeds; i++)
            {
                NewSeaWeed();
            }
            timer = new Timer(_ => { lock (game.Sync) Step(); }, null, Info.FrameDuration, Info.FrameDuration);
        }

        public WorldGameState State
        {
            get { return Frame < CountdownFrame ? WorldGameState.WAITING : Frame < StartFrame ? WorldGameState.COUNTDOWN : WorldGameState.STARTED; }
        }

        public IEnumerable<WorldPlayer> Humans
        {
            get { return Players.Where(p => p.Connection != null); }
        }

        private int Frames(float seconds)
        {
            return (int)(seconds * 1000 / Info.FrameDuration);
        }

        private float Half
        {
            get { return Info.WorldWidthAndHeight / 2f; }
        }

        private CoinData NewCoin()
        {
            var at = RandomPoint();
            var coin = new CoinData
            {
                CoinId = nextCoinId++,
                type = (sbyte)match.coinValues[random.Next(match.coinValues.Count)],
                radius = match.coinRadius,
                StartPosition = new NetVector2(at.X, at.Y),
                EndPosition = new NetVector2(at.X, at.Y),
                Velocity = new NetVector2(0, 0),
            };
            Coins[coin.CoinId] = coin;
            return coin;
        }

        private SeaWeedData NewSeaWeed()
        {
            var at = RandomPoint();
            var weed = new SeaWeedData { SeaWeedId = nextSeaWeedId++, radius = match.seaWeedRadius, Position = new NetVector2(at.X, at.Y) };
            SeaWeeds[weed.SeaWeedId] = weed;
            return weed;
        }

        private Vector2 RandomPoint()
        {
            return new Vector2((float)(random.NextDouble() * 2 - 1) * (Half - 1), (float)(random.NextDouble() * 2 - 1) * (Half - 1));
        }

        /// <summary>
        /// The fish scale the client draws for a food count (SettingsData's constants) halved: the
        /// radius within which an eater reaches what it eats.
        /// </summary>
        public static float Radius(int foodCount)
        {
            return 0.5f * (1f + 3f * (1f - (float)Math.Pow(0.5, foodCount / 20.0)));
        }

        /// <summary>
        /// A player comes in: it is told the world, its state and everyone in it; everyone else is
        /// told of it. A player joining a started match gets its fish at once.
        /// </summary>
        public void Join(WorldPlayer player)
        {
            Players.Add(player);
            var connection = player.Connection;
            connection.Send(new SM_GAME_STATE { gameState = Calleza.Enums.GameState.TABLE });
            connection.Send(new SM_WORLD_INFO
            {
                WorldData = Info,
                frame = Frame,
                food = food.Select(f => Food(f.Key, f.Value)).ToArray(),
                coins = Coins.Values.ToArray(),
                fishEggs = eggs.Select(EggData).ToArray(),
                seaWeeds = SeaWeeds.Values.ToArray(),
            });
            connection.Send(GameState(State));
            foreach (var other in Players)
            {
                connection.Send(Joined(other));
                if (other != player)
                {
                    Send(other, Joined(player));
                }
            }
            var swimming = Eaters.Select(Data).ToArray();
            if (swimming.Length > 0)
            {
                connection.Send(new SM_EATER_SPAWNED { frame = Frame, eaters = swimming });
            }
            if (State == WorldGameState.STARTED)
            {
                Spawn(player, 0);
            }
        }

        /// <summary>A player leaves: its fish go, and the world stops when no player is left.</summary>
        public void Leave(WorldPlayer player)
        {
            foreach (var eater in Eaters.Where(e => e.Owner == player).ToList())
            {
                Eaters.Remove(eater);
                events.Add(new SM_EATER_LEFT { frame = Frame, eaterId = eater.Id });
            }
            Players.Remove(player);
            if (!Humans.Any())
            {
                Stop();
            }
        }

        public void Stop()
        {
            Ended = true;
            timer.Dispose();
        }

        private void Step()
        {
            if (Ended)
            {
                return;
            }
            Frame++;
            var bots = Players.Count(p => p.Connection == null);
            if (bots < match.bots && Frame == (bots + 1) * CountdownFrame / (match.bots + 1))
            {
                var bot = new WorldPlayer { Id = bots + 1, Name = match.botNames[bots % match.botNames.Count], FishId = game.Data.fish[random.Next(game.Data.fish.Count)].fishId };
                Players.Add(bot);
                Broadcast(Joined(bot));
            }
            if (Frame == CountdownFrame || Frame == StartFrame)
            {
                Broadcast(GameState(State));
            }
            if (Frame == StartFrame)
            {
                Players.ForEach(p => Spawn(p, 0));
            }
            if (State == WorldGameState.STARTED)
            {
                Move();
                Eat();
            }
            var update = FrameUpdate();
            foreach (var player in Humans.ToList())
            {
                events.ForEach(player.Connection.Send);
                player.Connection.Send(update);
            }
            events.Clear();
            if (State == WorldGameState.STARTED && Frame % Frames(1) == 0)
            {
                Humans.ToList().ForEach(p => p.Connection.Send(Leaderboard(p)));
            }
            if (Frame >= EndFrame)
            {
                Stop();
                game.EndMatch(this, Ranking());
            }
        }

        /// <summary>Best first: by kills, then by food in the world.</summary>
        public List<WorldPlayer> Ranking()
        {
            return Players.OrderByDescending(p => p.Kills).ThenByDescending(FoodOf).ThenBy(p => p.Id).ToList();
        }

        public int FoodOf(WorldPlayer player)
        {
            return Eaters.Where(e => e.Owner == player).Sum(e => e.Food);
        }

        /// <summary>A new fish for the player, anywhere in the world, shielded for the god mode seconds.</summary>
        public void Spawn(WorldPlayer player, short foodCount)
        {
            var eater = new Eater { Id = nextEaterId++, Owner = player, Position = RandomPoint(), Food = foodCount, GodModeTill = Frame + Frames(match.godModeSec) };
            Eaters.Add(eater);
            player.Alive = true;
            events.Add(new SM_EATER_SPAWNED { frame = Frame, eaters = new[] { Data(eater) } });
        }

        private FishData FishOf(Eater eater)
        {
            return game.Data.Fish(eater.Owner.FishId).evolutions[eater.Evolution].data;
        }

        private void Move()
        {
            var seconds = Info.FrameDuration / 1000f;
            foreach (var eater in Eaters)
            {
                var owner = eater.Owner;
                if (eater.TrappedBy >= 0)
                {
                    eater.Start = eater.Position;
                    eater.Velocity = Vector2.Zero;
                    continue;
                }
                if (owner.Connection == null && (owner.Direction == Vector2.Zero || Frame % Frames(3) == 0))
                {
                    var angle = random.NextDouble() * Math.PI * 2;
                    owner.Direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                }
                var direction = owner.Point.HasValue ? owner.Point.Value - eater.Position : owner.Direction;
                var speed = FishOf(eater).speed * (owner.Connection == null ? match.botSpeed : 1f) * (eater.SpeedUpTill > Frame ? eater.SpeedUp : 1f);
                var length = owner.Point.HasValue ? Math.Min(speed * seconds, direction.Length()) : speed * seconds;
                var step = direction.Length() > 0.01f ? Vector2.Normalize(direction) * length : Vector2.Zero;
                eater.Start = eater.Position;
                eater.Position = Vector2.Clamp(eater.Position + step, new Vector2(-Half), new Vector2(Half));
                eater.Velocity = (eater.Position - eater.Start) / Info.FrameDuration;
            }
        }

        /// <summary>
        /// Food, coins (paid to the eater's account, a new coin spawned), sea weed, eggs, then
        /// eaters: a fish eats a smaller one (eatScale times smaller) whose centre it covers,
        /// unless that one is shielded; pieces of one owner merge once the merge time after their
        /// split has passed. A fish the client can see trapped (its scale at least
        /// SeaWeedAffectingRadius) that touches a free sea weed is held for the trap time; then the
        /// weed is gone and grows again elsewhere.
        /// </summary>
        private void Eat()
        {
            foreach (var eater in Eaters.Where(e => e.TrappedBy >= 0 && e.TrappedTill <= Frame))
            {
                events.Add(new SM_RESUME_MOVEMENT { frame = Frame, eaterId = eater.Id, seaWeedId = eater.TrappedBy });
                SeaWeeds.Remove(eater.TrappedBy);
                eater.TrappedBy = -1;
                newSeaWeeds.Add(NewSeaWeed());
            }
            foreach (var eater in Eaters)
            {
                var reach = Radius(eater.Food) + Info.DefaultFoodRadius;
                foreach (var item in food.Where(f => Vector2.Distance(f.Value, eater.Position) < reach).ToList())
                {
                    food.Remove(item.Key);
                    eatenFood.Add(new ItemEatenData { eaterId = eater.Id, itemId = item.Key });
                    Grow(eater, 1);
                    var id = nextFoodId++;
                    food[id] = RandomPoint();
                    newFood.Add(Food(id, food[id]));
                }
                foreach (var coin in Coins.Values.Where(c => Vector2.Distance(At(c.StartPosition), eater.Position) < Radius(eater.Food) + c.radius).ToList())
                {
                    Coins.Remove(coin.CoinId);
                    eatenCoins.Add(new ItemEatenData { eaterId = eater.Id, itemId = coin.CoinId });
                    events.Add(new SM_SPAWN_COIN { frame = Frame, coins = new[] { NewCoin() } });
                    var account = eater.Owner.Account;
                    if (account != null)
                    {
                        account.Coins += coin.type;
                        eater.Owner.Connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                    }
                }
                var weed = eater.TrappedBy >= 0 || 2 * Radius(eater.Food) < Info.SeaWeedAffectingRadius ? null
                    : SeaWeeds.Values.FirstOrDefault(w => !Eaters.Any(e => e.TrappedBy == w.SeaWeedId) && Vector2.Distance(At(w.Position), eater.Position) < Radius(eater.Food) + w.radius);
                if (weed != null)
                {
                    eater.TrappedBy = weed.SeaWeedId;
                    eater.TrappedTill = Frame + Frames(match.seaWeedTrapSec);
                    events.Add(new SM_EATER_TRAPPED { frame = Frame, eaterId = eater.Id, seaWeedId = weed.SeaWeedId });
                }
                foreach (var egg in eggs.Where(g => g.Layer.Owner != eater.Owner && Vector2.Distance(g.Position, eater.Position) < Radius(eater.Food)).ToList())
                {
                    eggs.Remove(egg);
                    eatenEggs.Add(new ItemEatenData { eaterId = eater.Id, itemId = egg.Id });
                }
            }
            foreach (var egg in eggs.Where(g => g.Till <= Frame).ToList())
            {
                eggs.Remove(egg);
                eatenEggs.Add(new ItemEatenData { eaterId = -1, itemId = egg.Id });
            }
            foreach (var eater in Eaters.OrderByDescending(e => e.Food).ToList())
            {
                if (!Eaters.Contains(eater))
                {
                    continue;
                }
                foreach (var prey in Eaters.Where(e => e != eater && Vector2.Distance(e.Position, eater.Position) < Radius(eater.Food)).ToList())
                {
                    var merge = prey.Owner == eater.Owner;
                    if (merge ? Frame < Math.Max(eater.MergeFrame, prey.MergeFrame)
                        : prey.GodModeTill >= Frame || Radius(eater.Food) < Radius(prey.Food) * match.eatScale)
                    {
                        continue;
                    }
                    Eaters.Remove(prey);
                    var next = Eaters.FirstOrDefault(e => e.Owner == prey.Owner);
                    eatenEaters.Add(new EaterEatData { eaterId = eater.Id, eatenId = prey.Id, newPrimaryEaterId = next != null ? next.Id : -1, type = EaterEatType.EAT });
                    Grow(eater, prey.Food);
                    if (!merge && next == null)
                    {
                        Killed(prey.Owner, eater.Owner);
                    }
                }
            }
        }

        private void Killed(WorldPlayer victim, WorldPlayer killer)
        {
            victim.Alive = false;
            victim.Deaths++;
            victim.Streak = 0;
            killer.Kills++;
            killer.Streak++;
            killer.BestStreak = Math.Max(killer.BestStreak, killer.Streak);
            if (victim.Connection == null)
            {
                Spawn(victim, 0);
            }
        }

        /// <summary>
        /// Food up to the evolution's maximum; the next evolution comes at its food cost when the
        /// owner has it unlocked (a bot has every one).
        /// </summary>
        private void Grow(Eater eater, int amount)
        {
            eater.Food = (short)Math.Min(eater.Food + amount, FishOf(eater).maxFoodCount);
            var owner = eater.Owner;
            owner.MaxFood = Math.Max(owner.MaxFood, FoodOf(owner));
            var evolutions = game.Data.Fish(owner.FishId).evolutions;
            var next = eater.Evolution + 1;
            if (next < evolutions.Length && eater.Food >= evolutions[next].data.evolutionFoodCost
                && (owner.Account == null || owner.Account.GetFish(owner.FishId).Evolutions[next].State == FishEvolutionState.UNLOCKED))
            {
                foreach (var piece in Eaters.Where(e => e.Owner == owner))
                {
                    piece.Evolution = (sbyte)next;
                }
                owner.Evolutions++;
                events.Add(new SM_EATER_EVOLVED { frame = Frame, ownerId = owner.Id, evolution = (sbyte)next });
            }
        }

        /// <summary>
        /// Each piece with the split food halves, the new half a split distance ahead, up to the
        /// most pieces; false when none could split.
        /// </summary>
        public bool Split(WorldPlayer player)
        {
            var pieces = Eaters.Where(e => e.Owner == player).ToList();
            var updated = new List<EaterMovementUpdateData>();
            var added = new List<EaterData>();
            foreach (var piece in pieces.Where(p => p.Food >= Info.SplitFoodRequired))
            {
                if (pieces.Count + added.Count >= match.maxSplits)
                {
                    break;
                }
                var half = (short)(piece.Food / 2);
                piece.Food -= half;
                piece.MergeFrame = Frame + Frames(match.splitMergeSec);
                var ahead = player.Point.HasValue ? player.Point.Value - piece.Position : player.Direction;
                ahead = ahead.Length() > 0.01f ? Vector2.Normalize(ahead) : Vector2.UnitX;
                var position = Vector2.Clamp(piece.Position + ahead * FishOf(piece).splitDistance, new Vector2(-Half), new Vector2(Half));
                var split = new Eater { Id = nextEaterId++, Owner = player, Position = position, Start = position, Food = half, Evolution = piece.Evolution, MergeFrame = piece.MergeFrame };
                Eaters.Add(split);
                updated.Add(Movement(piece));
                added.Add(Data(split));
            }
            if (added.Count > 0)
            {
                events.Add(new SM_EATER_SPLIT { frame = Frame, updatedEaters = updated.ToArray(), newEaters = added.ToArray() });
            }
            return added.Count > 0;
        }

        /// <summary>
        /// The fish's skill, when its cooldown is over and its main piece has the skill's food:
        /// the cast goes to everyone; a poo skill lays an egg where the fish is, and a speed skill
        /// speeds every piece up for its effect time. False when refused.
        /// </summary>
        public bool CastSkill(WorldPlayer player)
        {
            var eater = Eaters.FirstOrDefault(e => e.Owner == player);
            var skill = eater != null ? FishOf(eater).skill : null;
            if (skill == null || Frame < player.SkillReadyFrame || eater.Food < skill.foodCost)
            {
                return false;
            }
            player.SkillReadyFrame = Frame + Frames(skill.cooldownMs / 1000f);
            var effect = skill.GetStatValue(SkillStatType.EFFECT_TIME);
            if (skill.skillType == SkillType.SPEED_UP)
            {
                effect = effect > 0 ? effect : 3f;
                foreach (var piece in Eaters.Where(e => e.Owner == player))
                {
                    piece.SpeedUp = skill.GetStatValue(SkillStatType.SPEED);
                    piece.SpeedUpTill = Frame + Frames(effect);
                }
            }
            events.Add(new SM_SKILL_CAST { frame = Frame, skillType = skill.skillType, casterId = (short)eater.Id, effectTimeInSec = effect });
            if (skill.skillType == SkillType.POO)
            {
                var egg = new Egg { Id = nextEggId++, Layer = eater, Position = eater.Position, Till = Frame + Frames(match.eggLifeSec) };
                eggs.Add(egg);
                events.Add(new SM_SPAWN_FISH_EGG { frame = Frame, fishEggs = new[] { EggData(egg) } });
            }
            return true;
        }

        private SM_WORLD_FRAME_UPDATE FrameUpdate()
        {
            var update = new SM_WORLD_FRAME_UPDATE
            {
                frame = Frame,
                eaters = Eaters.Select(Movement).ToArray(),
                coins = Coins.Values.ToArray(),
                fishEggs = eggs.Select(EggData).ToArray(),
                eatenEaters = eatenEaters.ToArray(),
                eatenFood = eatenFood.ToArray(),
                newFood = newFood.ToArray(),
                eatenCoins = eatenCoins.ToArray(),
                eatenFishEggs = eatenEggs.ToArray(),
                newSeaWeeds = newSeaWeeds.ToArray(),
            };
            eatenCoins.Clear();
            newSeaWeeds.Clear();
            eatenEaters.Clear();
            eatenFood.Clear();
            newFood.Clear();
            eatenEggs.Clear();
            return update;
        }

        /// <summary>The player's place and points (kills), and the top five.</summary>
        public SM_WORLD_LEADERBOARD Leaderboard(WorldPlayer player)
        {
            var ranking = Ranking();
            return new SM_WORLD_LEADERBOARD
            {
                currentPlayerPosition = (short)(ranking.IndexOf(player) + 1),
                currentPlayerPoints = player.Kills,
                topPlayers = ranking.Take(5).Select(p => new WorldLeaderboardEntry { ownerId = p.Id, points = p.Kills }).ToArray(),
            };
        }

        public SM_WORLD_GAME_STATE GameState(WorldGameState state)
        {
            return new SM_WORLD_GAME_STATE
            {
                state = state,
                startFrame = state == WorldGameState.COUNTDOWN ? CountdownFrame : state == WorldGameState.STARTED ? StartFrame : 0,
                endFrame = state == WorldGameState.STARTED ? EndFrame : StartFrame,
                gameType = Type,
            };
        }

        private static SM_PLAYER_JOINED_WORLD Joined(WorldPlayer player)
        {
            return new SM_PLAYER_JOINED_WORLD { playerId = player.Id, name = player.Name, fishId = player.FishId, skinId = player.SkinId, isBot = player.Connection == null };
        }

        private static Vector2 At(NetVector2 position)
        {
            return new Vector2(position.X, position.Y);
        }

        private static FoodData Food(short id, Vector2 position)
        {
            return new FoodData { FoodId = id, Position = new NetVector2(position.X, position.Y) };
        }

        private static FishEggData EggData(Egg egg)
        {
            var at = new NetVector2(egg.Position.X, egg.Position.Y);
            return new FishEggData { FishEggId = egg.Id, EaterId = egg.Layer.Id, type = FishEggType.POO, radius = 0.5f, StartPosition = at, EndPosition = at, Velocity = new NetVector2(0, 0) };
        }

        private static EaterMovementUpdateData Movement(Eater eater)
        {
            return new EaterMovementUpdateData
            {
                EaterId = eater.Id,
                StartPosition = new NetVector2(eater.Start.X, eater.Start.Y),
                EndPosition = new NetVector2(eater.Position.X, eater.Position.Y),
                Velocity = new NetVector2(eater.Velocity.X, eater.Velocity.Y),
                FoodCount = eater.Food,
            };
        }

        private static EaterData Data(Eater eater)
        {
            return new EaterData
            {
                OwnerId = eater.Owner.Id,
                GodModeTillFrame = eater.GodModeTill,
                state = new AbnormalStateType[0],
                evolution = eater.Evolution,
                EaterId = eater.Id,
                StartPosition = new NetVector2(eater.Position.X, eater.Position.Y),
                EndPosition = new NetVector2(eater.Position.X, eater.Position.Y),
                Velocity = new NetVector2(0, 0),
                FoodCount = eater.Food,
            };
        }

        private void Send(WorldPlayer player, Packet packet)
        {
            if (player.Connection != null)
            {
                player.Connection.Send(packet);
            }
        }

        private void Broadcast(Packet packet)
        {
            Players.ForEach(p => Send(p, packet));
        }
    }
}
