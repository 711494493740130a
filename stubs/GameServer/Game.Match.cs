// Part of the stand-in for the game's servers: matches. CM_PLAY puts the player in a new world
// with a few bots (CM_PLAY_WITH_FRIEND in the friend's world when the friend is in one); the
// player's steering, split and skill requests go to its world; after a death it comes back free
// (CM_RESUME) or for coins (CM_RESUME_WITH_COINS) or leaves (CM_BACK_TO_LOBBY); at the world's end
// frame every player gets the results and its rewards, credited to its account, then the lobby.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        private readonly Dictionary<long, KeyValuePair<World, WorldPlayer>> inWorld = new Dictionary<long, KeyValuePair<World, WorldPlayer>>();

        /// <summary>The world the account plays in; null when it is in none.</summary>
        public World WorldOf(long accountId)
        {
            KeyValuePair<World, WorldPlayer> entry;
            return inWorld.TryGetValue(accountId, out entry) ? entry.Key : null;
        }

        public WorldPlayer PlayerOf(long accountId)
        {
            KeyValuePair<World, WorldPlayer> entry;
            return inWorld.TryGetValue(accountId, out entry) ? entry.Value : null;
        }

        [PacketHandler]
        private void OnMatchPlay(Connection connection, CM_PLAY packet)
        {
            JoinWorld(connection, packet.gameType, null);
        }

        /// <summary>The friend's world while it runs, else a new one.</summary>
        [PacketHandler]
        private void OnMatchPlayWithFriend(Connection connection, CM_PLAY_WITH_FRIEND packet)
        {
            var world = WorldOf(packet.friendToJoinId);
            JoinWorld(connection, packet.gameType, world != null && !world.Ended ? world : null);
        }

        private void JoinWorld(Connection connection, GameType type, World world)
        {
            var account = connection.Account;
            LeaveWorld(account);
            world = world ?? new World(this, type);
            var player = new WorldPlayer
            {
                Id = account.Id,
                Name = account.Name,
                FishId = account.SelectedFish,
                SkinId = account.GetFish(account.SelectedFish).SkinId,
                Account = account,
                Connection = connection,
            };
            inWorld[account.Id] = new KeyValuePair<World, WorldPlayer>(world, player);
            Log.Info(connection + " plays " + type + " in world at frame " + world.Frame);
            world.Join(player);
        }

        private void LeaveWorld(Account account)
        {
            var world = WorldOf(account.Id);
            if (world != null)
            {
                world.Leave(PlayerOf(account.Id));
                inWorld.Remove(account.Id);
            }
        }

        [PacketHandler]
        private void OnMatchUpdateDirection(Connection connection, CM_UPDATE_DIRECTION packet)
        {
            var player = PlayerOf(connection.Account.Id);
            if (player != null)
            {
                player.Point = null;
                player.Direction = new Vector2(packet.direction.X, packet.direction.Y);
            }
        }

        [PacketHandler]
        private void OnMatchMoveTowardPoint(Connection connection, CM_MOVE_TOWARD_POINT packet)
        {
            var player = PlayerOf(connection.Account.Id);
            if (player != null)
            {
                player.Point = new Vector2(packet.point.X, packet.point.Y);
            }
        }

        [PacketHandler]
        private void OnMatchSplit(Connection connection, CM_SPLIT packet)
        {
            var world = WorldOf(connection.Account.Id);
            if (world == null || world.State != WorldGameState.STARTED || !world.Split(PlayerOf(connection.Account.Id)))
            {
                Log.Info(connection + ": split refused");
            }
        }

        /// <summary>The egg button casts the fish's skill.</summary>
        [PacketHandler]
        private void OnMatchPoopEgg(Connection connection, CM_POOP_EGG packet)
        {
            var world = WorldOf(connection.Account.Id);
            if (world == null || world.State != WorldGameState.STARTED || !world.CastSkill(PlayerOf(connection.Account.Id)))
            {
                Log.Info(connection + ": skill refused");
            }
        }

        [PacketHandler]
        private void OnMatchResume(Connection connection, CM_RESUME packet)
        {
            Respawn(connection, 0);
        }

        /// <summary>Coins checked and spent; the fish comes back with its respawn food.</summary>
        [PacketHandler]
        private void OnMatchResumeWithCoins(Connection connection, CM_RESUME_WITH_COINS packet)
        {
            var account = connection.Account;
            var player = PlayerOf(account.Id);
            if (player == null || player.Alive)
            {
                return;
            }
            if (account.Coins < Data.match.continueCostCoin)
            {
                connection.Send(new SM_RESUME_WITH_COINS_FAILED());
                return;
            }
            account.Coins -= Data.match.continueCostCoin;
            connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
            Respawn(connection, Data.Fish(player.FishId).evolutions[0].data.respawnFoodCount);
        }

        /// <summary>
        /// A dead player's new fish; the started state again, from which the client counts its
        /// survival time anew.
        /// </summary>
        private void Respawn(Connection connection, int foodCount)
        {
            var world = WorldOf(connection.Account.Id);
            var player = PlayerOf(connection.Account.Id);
            if (world == null || world.Ended || world.State != WorldGameState.STARTED || player.Alive)
            {
                return;
            }
            world.Spawn(player, (short)foodCount);
            connection.Send(world.GameState(WorldGameState.STARTED));
        }

        [PacketHandler]
        private void OnMatchBackToLobby(Connection connection, CM_BACK_TO_LOBBY packet)
        {
            LeaveWorld(connection.Account);
            connection.Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
        }

        /// <summary>The client's receipt of SM_DEATH_MATCH_END; the rewards are already credited.</summary>
        [PacketHandler]
        private void OnMatchLastGameResultReceived(Connection connection, CM_LAST_GAME_RESULT_RECEIVED packet)
        {
        }

        [OnClosed]
        private void MatchConnectionClosed(Connection connection)
        {
            LeaveWorld(connection.Account);
        }

        /// <summary>
        /// The world's end frame: each player's place pays coins (and a bowl in the first empty
        /// slot to the best places), trophies outside practice and experience for its fish; the
        /// results in ranking order go to every player, then the lobby.
        /// </summary>
        public void EndMatch(World world, List<WorldPlayer> ranking)
        {
            var match = Data.match;
            var rewards = new Dictionary<WorldPlayer, SM_DEATH_MATCH_END>();
            var gains = new Dictionary<WorldPlayer, int>();
            foreach (var player in world.Humans.ToList())
            {
                var account = player.Account;
                var place = ranking.IndexOf(player);
                var reward = new SM_DEATH_MATCH_END
                {
                    frameId = world.Frame,
                    coinReward = (short)(At(match.placeCoins, place) + player.MaxFood / match.foodPerCoin),
                    rewardedFishBlowSlot = -1,
                    evoExp = player.Evolutions * match.expPerEvolution,
                    foodExp = player.MaxFood * match.expPerFood,
                    killsExp = player.Kills * match.expPerKill,
                    killStreaksExp = player.BestStreak * match.expPerKillStreak,
                    placeAvg = place + 1,
                };
                rewards[player] = reward;
                account.Coins += reward.coinReward;
                var trophies = world.Type == GameType.PRACTICE ? 0 : At(match.placeTrophies, place);
                if (world.Type == GameType.TOURNAMENT) // a tournament match counts for the season's board only
                {
                    account.TournamentPoints = Math.Max(0, account.TournamentPoints + trophies);
                }
                else
                {
                    account.Trophies = Math.Max(0, account.Trophies + trophies);
                    account.BestTrophies = Math.Max(account.BestTrophies, account.Trophies);
                }
                account.GamesPlayed++;
                account.TopOneCount += place == 0 ? 1 : 0;
                account.LastGameScore = player.MaxFood;
                account.BestScore = Math.Max(account.BestScore, player.MaxFood);
                var slot = Array.FindIndex(account.Slots, s => s.State == FishBowlSlotState.EMPTY);
                if (place < match.bowlPlaces && slot >= 0)
                {
                    account.Slots[slot] = new BowlSlot { State = FishBowlSlotState.LOCKED, TemplateId = Data.slotBowls[account.NextSlotBowl++ % Data.slotBowls.Count] };
                    reward.rewardedFishBlowSlot = (sbyte)slot;
                }
                var fish = account.GetFish(player.FishId);
                fish.Exp += (int)(reward.evoExp + reward.foodExp + reward.killsExp + reward.killStreaksExp);
                var levels = Data.Fish(fish.FishId).lvlInfos;
                while (fish.Level < levels.Length && fish.Exp >= levels[fish.Level].expCost)
                {
                    fish.Level++;
                }
                fish.TotalBattles++;
                fish.Deaths += player.Deaths;
                fish.TopOnePlacings += place == 0 ? 1 : 0;
                fish.TopThreePlacings += place < 3 ? 1 : 0;
                fish.FishEaten += player.Kills;
                fish.LargestSize = Math.Max(fish.LargestSize, player.MaxFood);
                fish.HighestEvo = (sbyte)Math.Max(fish.HighestEvo, player.Evolutions);
                fish.HighestKillStreak = (sbyte)Math.Max(fish.HighestKillStreak, player.BestStreak);
                fish.Trophies = Math.Max(0, fish.Trophies + trophies);
                gains[player] = trophies;
            }
            var results = ranking.Select(p => new DeathMatchEndEntry
            {
                ownerId = p.Id,
                points = p.Kills,
                deaths = p.Deaths,
                killStreak = p.BestStreak,
                fishType = p.FishId,
                fishSkinId = p.SkinId,
                foodCount = (short)p.MaxFood,
                trophies = p.Account == null ? 0 : world.Type == GameType.TOURNAMENT ? p.Account.TournamentPoints : p.Account.Trophies,
                trophiesGain = gains.ContainsKey(p) ? gains[p] : 0,
                expBarPer = p.Account != null ? ExpBar(p.Account.GetFish(p.FishId)) : 0,
                isBot = p.Connection == null,
            }).ToArray();
            foreach (var entry in rewards)
            {
                var player = entry.Key;
                var connection = player.Connection;
                inWorld.Remove(player.Id);
                connection.Send(new SM_CHIPS_UPDATED { chips = player.Account.Coins });
                if (entry.Value.rewardedFishBlowSlot >= 0)
                {
                    connection.Send(BowlSlot(player.Account, entry.Value.rewardedFishBlowSlot));
                }
                connection.Send(FishStats(player.Account, player.Account.GetFish(player.FishId)));
                entry.Value.result = results;
                connection.Send(entry.Value);
                CountMatchForTasks(player.Account, results.First(r => r.ownerId == player.Id));
                connection.Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
            }
        }

        /// <summary>How far the fish's experience is from its level's cost to the next level's, 0 to 1.</summary>
        private float ExpBar(OwnedFish fish)
        {
            var levels = Data.Fish(fish.FishId).lvlInfos;
            if (fish.Level >= levels.Length)
            {
                return 1f;
            }
            var from = levels[fish.Level - 1].expCost;
            return Math.Min(1f, (fish.Exp - from) / (float)Math.Max(1, levels[fish.Level].expCost - from));
        }

        private static int At(List<int> values, int index)
        {
            return values[Math.Min(index, values.Count - 1)];
        }

        private SM_FISH_INFO_STATS_UPDATE FishStats(Account account, OwnedFish fish)
        {
            return new SM_FISH_INFO_STATS_UPDATE
            {
                fishId = fish.FishId,
                skinId = fish.SkinId,
                exp = fish.Exp,
                fishLvl = fish.Level,
                tournamentCooldownTimestamp = fish.TournamentCooldownMs,
                totalBattles = fish.TotalBattles,
                deaths = fish.Deaths,
                topOnePlacings = fish.TopOnePlacings,
                topThreePlacings = fish.TopThreePlacings,
                fishEaten = fish.FishEaten,
                largestSize = fish.LargestSize,
                highestEvo = fish.HighestEvo,
                highestKillStreak = fish.HighestKillStreak,
                trophies = fish.Trophies,
            };
        }
    }
}
