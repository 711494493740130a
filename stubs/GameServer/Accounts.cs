// Part of the stand-in for the game's servers: the players' accounts, held in memory only, with
// their currency, fish, items, bowl slots, daily reward, tasks and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public class Account
    {
        public long Id;
        /// <summary>What CM_MASTER_AUTH must carry with the id; handed out by the auth server.</summary>
        public string Token;
        public string Name;
        /// <summary>Each login kind's key to this account; null when not linked.</summary>
        public string DeviceId, FacebookId, GooglePlayId, GameCenterId;
        public long RegistrationMs;

        public long Coins, PremiumCurrency;
        public int GamesPlayed, TopOneCount, Trophies, BestTrophies, LastGameScore, BestScore, Awards;
        public int TotalOpenedBowls, Karma;
        /// <summary>Tournament seasons won (first place), by tier (BRONZE first).</summary>
        public readonly int[] TierWins = new int[5];
        public bool ReceivedFbConnectBonus, DisplayAds = true;

        public readonly SortedDictionary<sbyte, OwnedFish> Fish = new SortedDictionary<sbyte, OwnedFish>();
        public sbyte SelectedFish;
        /// <summary>Item template id (item id * 10 + rarity) to count.</summary>
        public readonly SortedDictionary<short, short> Items = new SortedDictionary<short, short>();
        public BowlSlot[] Slots;
        public int NextSlotBowl;

        /// <summary>Days logged in within the current 7-day cycle, 1 to 7, and the cycle's first day.</summary>
        public int LoginDays;
        public DateTime CycleStart, LastLoginDay;
        public bool DailyRewardClaimedToday;

        public readonly List<TaskState> Tasks = new List<TaskState>();
        /// <summary>When the account's last connection closed (epoch ms); 0 before the first.</summary>
        public long LastSeenMs;
        /// <summary>Offline rewards given and not claimed yet.</summary>
        public readonly List<SM_OFFLINE_REWARD> OfflineRewards = new List<SM_OFFLINE_REWARD>();
        public readonly HashSet<AchievementID> RewardedAchievements = new HashSet<AchievementID>();
        /// <summary>The client version of the last login, and whether updating has been paid.</summary>
        public int ClientVersion;
        public bool UpdateRewarded;
        public readonly HashSet<long> Friends = new HashSet<long>();

        /// <summary>The day of the shop counts below: daily-shop products bought and rewarded videos watched that day.</summary>
        public DateTime ShopDay;
        public readonly HashSet<string> DailyBought = new HashSet<string>();
        public int VideosWatched;
        /// <summary>The end (epoch ms) of the tournament season the account registered for, and its points in it.</summary>
        public long TournamentSeasonEndMs;
        public int TournamentPoints;

        public OwnedFish GetFish(sbyte fishId)
        {
            OwnedFish fish;
            return Fish.TryGetValue(fishId, out fish) ? fish : null;
        }

        /// <summary>Fish whose first evolution is unlocked: the ones the player may play.</summary>
        public IEnumerable<OwnedFish> CollectedFish
        {
            get { return Fish.Values.Where(f => f.Evolutions[0].State == FishEvolutionState.UNLOCKED); }
        }
    }

    /// <summary>A fish of the game's data as this account has it; every fish of the data has one.</summary>
    public class OwnedFish
    {
        public sbyte FishId;
        public sbyte SkinId;
        public sbyte Level = 1;
        public int Exp;
        public int TotalBattles, Deaths, TopOnePlacings, TopThreePlacings, FishEaten, LargestSize, Trophies;
        public sbyte HighestEvo, HighestKillStreak;
        public long TournamentCooldownMs;
        public readonly HashSet<sbyte> Skins = new HashSet<sbyte> { 0 };
        public EvolutionState[] Evolutions;
    }

    public class EvolutionState
    {
        public FishEvolutionState State;
        /// <summary>Epoch ms when breeding ends; 0 unless breeding.</summary>
        public long BreedingEndMs;
    }

    public class BowlSlot
    {
        public FishBowlSlotState State;
        /// <summary>The bowl in the slot; -1 when empty.</summary>
        public short TemplateId = -1;
        /// <summary>Epoch ms when an unlocking bowl opens.</summary>
        public long UnlockEndMs;
    }

    public class TaskState
    {
        public int TaskId;
        /// <summary>-1 once the reward is claimed, as the client reads it.</summary>
        public int Progress;
    }

    public enum LoginKind { Guest, Facebook, GameCenter, GooglePlay }

    /// <summary>
    /// All accounts, found by id, token or a login kind's key. Callers hold Game.Sync.
    /// </summary>
    public class Accounts
    {
        private readonly GameData data;
        private readonly Dictionary<long, Account> byId = new Dictionary<long, Account>();
        private long nextId = 1000001;

        public Accounts(GameData data)
        {
            this.data = data;
        }

        public IEnumerable<Account> All { get { return byId.Values; } }

        public Account Get(long id)
        {
            Account account;
            return byId.TryGetValue(id, out account) ? account : null;
        }

        /// <summary>
        /// The account of this login: the one already linked to the key; else, for a social
        /// login, the device's guest account when it has no link of that kind yet (so signing in
        /// keeps the guest's progress); else a new account.
        /// </summary>
        public Account FindOrCreate(LoginKind kind, string key, string deviceId)
        {
            var account = byId.Values.FirstOrDefault(a => KeyOf(a, kind) == key);
            if (account != null)
            {
                return account;
            }
            if (kind != LoginKind.Guest && !string.IsNullOrEmpty(deviceId))
            {
                account = byId.Values.FirstOrDefault(a => a.DeviceId == deviceId && KeyOf(a, kind) == null);
            }
            if (account == null)
            {
                account = Create(kind == LoginKind.Guest ? key : deviceId);
            }
            SetKey(account, kind, key);
            return account;
        }

        private static string KeyOf(Account a, LoginKind kind)
        {
            switch (kind)
            {
                case LoginKind.Facebook: return a.FacebookId;
                case LoginKind.GameCenter: return a.GameCenterId;
                case LoginKind.GooglePlay: return a.GooglePlayId;
                default: return a.DeviceId;
            }
        }

        private static void SetKey(Account a, LoginKind kind, string key)
        {
            switch (kind)
            {
                case LoginKind.Facebook: a.FacebookId = key; break;
                case LoginKind.GameCenter: a.GameCenterId = key; break;
                case LoginKind.GooglePlay: a.GooglePlayId = key; break;
                default: a.DeviceId = key; break;
            }
        }

        private Account Create(string deviceId)
        {
            var start = data.newAccount;
            var now = DateTime.UtcNow;
            var account = new Account
            {
                Id = nextId++,
                Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                DeviceId = deviceId,
                RegistrationMs = Game.NowMs(),
                Coins = start.coins,
                PremiumCurrency = start.premiumCurrency,
                SelectedFish = start.selectedFish,
                CycleStart = now.Date,
            };
            account.Name = start.namePrefix + (account.Id % 100000).ToString("D5");
            foreach (var fish in data.fish)
            {
                var owned = new OwnedFish
                {
                    FishId = fish.fishId,
                    Evolutions = fish.evolutions.Select(e => new EvolutionState { State = FishEvolutionState.LOCKED }).ToArray(),
                };
                if (start.fish.Contains(fish.fishId))
                {
                    owned.Evolutions[0].State = FishEvolutionState.UNLOCKED;
                }
                account.Fish[fish.fishId] = owned;
            }
            foreach (var item in start.items)
            {
                account.Items[item.itemId] = item.amount;
            }
            account.Slots = start.slots.Select(t => t < 0
                ? new BowlSlot { State = FishBowlSlotState.EMPTY }
                : new BowlSlot { State = FishBowlSlotState.LOCKED, TemplateId = t }).ToArray();
            foreach (var task in data.tasks)
            {
                account.Tasks.Add(new TaskState { TaskId = task.taskId });
            }
            byId[account.Id] = account;
            return account;
        }
    }
}
