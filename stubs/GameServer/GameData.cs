// Part of the stand-in for the game's servers: the game's data (fish, bowls, rewards, tasks,
// products, sales, settings), read once at start from GameData.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    /// <summary>
    /// The shapes of GameData.json. Where the client has a packet for a thing (fish levels, fish
    /// data, skills, bowl templates, settings, products, sales) the JSON object is that packet's
    /// fields by name, so the file reads like what the client receives.
    /// </summary>
    public class GameData
    {
        public SM_GAME_SETTINGS settings;
        public NewAccountData newAccount;
        public List<FishDef> fish;
        /// <summary>Every bowl the server can hand out: slot bowls, daily rewards, task rewards.</summary>
        public List<FishBowlTemplate> bowlTemplates;
        /// <summary>Bowl template ids a new bowl for an empty slot is drawn from, in turn.</summary>
        public List<short> slotBowls;
        /// <summary>The daily login rewards, one bowl template id per day of the 7-day cycle.</summary>
        public List<short> dailyRewards;
        public List<TaskDef> tasks;
        /// <summary>Store products: PurchaseConfigurationPacketData fields plus what the server needs to grant them.</summary>
        public List<JsonElement> products;
        public List<SalePacketData> sales;
        /// <summary>The offline, achievement and update rewards (Game.Rewards.cs).</summary>
        public RewardsDef rewards;
        /// <summary>The match world's constants, as SM_WORLD_INFO carries them.</summary>
        public WorldData world;
        public MatchDef match;
        /// <summary>The prizes of the leaderboards' places, as SM_LEADERBOARDS_REWARDS lists them.</summary>
        public List<LeaderboardRewardDef> leaderboardRewards;

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static GameData Load(string path)
        {
            var data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(path), Json);
            data.Check();
            return data;
        }

        public FishDef Fish(int fishId)
        {
            return fish.FirstOrDefault(f => f.fishId == fishId);
        }

        public FishBowlTemplate Bowl(int templateId)
        {
            return bowlTemplates.FirstOrDefault(b => b.templateId == templateId);
        }

        public TaskDef Task(int taskId)
        {
            return tasks.FirstOrDefault(t => t.taskId == taskId);
        }

        public List<PurchaseConfigurationPacketData> ProductPackets()
        {
            return products.Select(p => p.Deserialize<PurchaseConfigurationPacketData>(Json)).ToList();
        }

        public List<ProductDef> ProductDefs()
        {
            return products.Select(p => p.Deserialize<ProductDef>(Json)).ToList();
        }

        /// <summary>
        /// Fails at start on a reference to a bowl or fish the file does not define.
        /// </summary>
        private void Check()
        {
            if (settings == null || newAccount == null || fish == null || bowlTemplates == null || slotBowls == null
                || dailyRewards == null || tasks == null || products == null || sales == null)
            {
                throw new InvalidDataException("GameData.json lacks one of settings, newAccount, fish, bowlTemplates, slotBowls, dailyRewards, tasks, products, sales");
            }
            if (rewards == null || Bowl(rewards.welcomeBackBowl) == null)
            {
                throw new InvalidDataException("GameData.json: rewards needs welcomeBackBowl, a bowl template");
            }
            foreach (var bowl in bowlTemplates)
            {
                if (bowl.rewards == null) bowl.rewards = new FishBowlReward[0];
            }
            if (leaderboardRewards == null) leaderboardRewards = new List<LeaderboardRewardDef>();
            var bowlIds = slotBowls.Concat(dailyRewards).Concat(tasks.Select(t => t.rewardTemplateId))
                .Concat(leaderboardRewards.Select(r => r.rewardTemplateId))
                .Concat(newAccount.slots.Where(s => s >= 0));
            foreach (var id in bowlIds)
            {
                if (Bowl(id) == null) throw new InvalidDataException("GameData.json: no bowl template " + id);
            }
            foreach (var id in newAccount.fish.Append(newAccount.selectedFish))
            {
                if (Fish(id) == null) throw new InvalidDataException("GameData.json: no fish " + id);
            }
            foreach (var f in fish)
            {
                if (f.evolutions == null || f.evolutions.Length == 0 || f.lvlInfos == null || f.lvlInfos.Length == 0)
                {
                    throw new InvalidDataException("GameData.json: fish " + f.fishId + " needs levels and evolutions");
                }
                foreach (var evo in f.evolutions)
                {
                    if (evo.unlockCosts == null) evo.unlockCosts = new SM_ITEM_INFO[0];
                }
            }
        }
    }

    public class NewAccountData
    {
        public long coins;
        public long premiumCurrency;
        public string namePrefix;
        /// <summary>Fish owned from the start (their evolution 0 unlocked).</summary>
        public List<sbyte> fish;
        public sbyte selectedFish;
        /// <summary>Items held from the start (item template id and amount); none when left out.</summary>
        public List<SM_ITEM_INFO> items = new List<SM_ITEM_INFO>();
        /// <summary>One entry per bowl slot: a bowl template id in it (locked), or -1 for empty.</summary>
        public List<short> slots;
    }

    public class FishDef
    {
        /// <summary>The client's FishType value.</summary>
        public sbyte fishId;
        public string name;
        public Rarity rarity;
        public FishLevelTemplate[] lvlInfos;
        public EvolutionDef[] evolutions;
    }

    public class EvolutionDef
    {
        public sbyte evolution;
        /// <summary>How long breeding this evolution takes once its items are in.</summary>
        public int breedingTimeSec;
        /// <summary>Item template ids (item id * 10 + rarity) and the amount needed.</summary>
        public SM_ITEM_INFO[] unlockCosts;
        public FishData data;
    }

    public class TaskDef
    {
        public int taskId;
        /// <summary>The client's DailyTaskType value (its enum has no names yet), which picks the task's texts.</summary>
        public byte type;
        public DailyTaskPeriod period;
        /// <summary>The matches to play (with fishId when it names one), counted by Game.CountMatchForTasks.</summary>
        public int maxProgress;
        public short rewardTemplateId;
        /// <summary>-1 when the task is for any fish.</summary>
        public sbyte fishId = -1;
    }

    /// <summary>LeaderboardRewardInfo's fields, with the bowl given by its template id.</summary>
    public class LeaderboardRewardDef
    {
        public sbyte groupId;
        public sbyte rankingType;
        /// <summary>The tournament tier the prize is for; 0 on the trophy boards.</summary>
        public sbyte tier;
        public int posStart;
        public int posEnd;
        public short rewardTemplateId;
        public sbyte awards;
    }

    /// <summary>How a match runs and what it pays (World.cs).</summary>
    public class MatchDef
    {
        public int waitingSec, countdownSec, food, bots, maxSplits, splitMergeSec, godModeSec, continueCostCoin;
        /// <summary>Match length in seconds by GameType name.</summary>
        public Dictionary<string, int> lengthSec;
        public float botSpeed, eatScale, eggLifeSec;
        public List<string> botNames;
        /// <summary>Rewards by final place (0 first); places past a list's end get its last value.</summary>
        public List<int> placeCoins, placeTrophies;
        public int foodPerCoin, bowlPlaces;
        public float expPerEvolution, expPerFood, expPerKill, expPerKillStreak;
        /// <summary>Coins and sea weeds the world holds; a coin's value (its type) is drawn from coinValues.</summary>
        public int coins, seaWeeds;
        public List<int> coinValues;
        /// <summary>How long sea weed holds a fish it caught.</summary>
        public float coinRadius, seaWeedRadius, seaWeedTrapSec;
    }

    public class RewardsDef
    {
        /// <summary>A login after this many hours away brings this bowl as a welcome back bonus.</summary>
        public int welcomeBackAfterHours;
        public short welcomeBackBowl;
        /// <summary>Coins paid once for each achievement.</summary>
        public int achievementCoins;
        /// <summary>The newest client version, and the coins paid once for updating to a newer one.</summary>
        public int latestClientVersion;
        public int updateCoins;
        /// <summary>The giver's karma a gift given raises.</summary>
        public int karmaPerGift;
    }

    public class ProductDef
    {
        public string productId;
        public ProductType productType;
        /// <summary>Coins or premium currency granted, or the bowl template id of a chest.</summary>
        public int amount;
        public float price;
    }
}
