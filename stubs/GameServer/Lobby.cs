// Part of the stand-in for the game's servers: the lobby data sent after a login, in the order the
// client needs it, and the builders of those packets from an account's state (reused by the
// handlers that answer with the same packets).
using System;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        public const int DailyRewardCycleDays = 7;

        /// <summary>
        /// A login on a new day counts one more day of the daily reward cycle (a new cycle after
        /// the seventh) and starts new daily and weekly task periods.
        /// </summary>
        private void StartOfSession(Account account)
        {
            var today = DateTime.Now.Date;
            if (account.LastLoginDay == today)
            {
                return;
            }
            if (account.LoginDays == 0 || account.LoginDays >= DailyRewardCycleDays)
            {
                account.LoginDays = 1;
                account.CycleStart = today;
            }
            else
            {
                account.LoginDays++;
            }
            account.DailyRewardClaimedToday = false;
            var weekChanged = account.LastLoginDay == default(DateTime) || (today - account.LastLoginDay).TotalDays >= 7
                || StartOfWeek(today) != StartOfWeek(account.LastLoginDay);
            foreach (var task in account.Tasks)
            {
                var def = Data.Task(task.TaskId);
                if (def != null && (def.period == DailyTaskPeriod.DAILY || (def.period == DailyTaskPeriod.WEEKLY && weekChanged)))
                {
                    task.Progress = 0;
                }
            }
            account.LastLoginDay = today;
        }

        private static DateTime StartOfWeek(DateTime day)
        {
            return day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Everything the lobby shows, ending with SM_GAME_STATE LOBBY. The purchase configuration
        /// comes before any game state: the client's store reads it when the state arrives.
        /// </summary>
        private void SendLobby(Connection connection)
        {
            var account = connection.Account;
            connection.Send(PurchasesConfiguration());
            connection.Send(SalesConfiguration());
            connection.Send(PlayerInfo(account));
            foreach (var item in account.Items)
            {
                connection.Send(new SM_ITEM_INFO { itemId = item.Key, amount = item.Value });
            }
            connection.Send(Data.settings);
            connection.Send(FishCollection(account));
            connection.Send(new SM_SELECTED_FISH { fishId = account.SelectedFish });
            connection.Send(new SM_FISHBOWL_TEMPLATES { templates = Data.bowlTemplates.ToArray() });
            for (var slot = 0; slot < account.Slots.Length; slot++)
            {
                connection.Send(BowlSlot(account, slot));
            }
            connection.Send(DailyRewardInfo(account));
            foreach (var task in account.Tasks)
            {
                connection.Send(TaskInfo(task));
            }
            connection.Send(FriendInfo(account, true));
            connection.Send(new SM_GAME_STATE { gameState = GameState.LOBBY });
        }

        public SM_PURCHASES_CONFIGURATION PurchasesConfiguration()
        {
            return new SM_PURCHASES_CONFIGURATION { purchaseConfiguration = Data.ProductPackets().ToArray() };
        }

        public SM_SALES_CONFIGURATION SalesConfiguration()
        {
            return new SM_SALES_CONFIGURATION { sales = Data.sales.ToArray() };
        }

        public SM_PLAYER_INFO PlayerInfo(Account account)
        {
            return new SM_PLAYER_INFO
            {
                playerId = account.Id,
                playerName = account.Name,
                chips = account.Coins,
                premiumCurrency = account.PremiumCurrency,
                playerStats = Stats(account),
                receivedFbConnectBonus = account.ReceivedFbConnectBonus,
                referralRewardCnt = 0,
                testPlayer = false,
                totalOpenedFishbowls = account.TotalOpenedBowls,
                awards = account.Awards,
                region = EMAwsRegion.UNDEFINED,
                displayAds = account.DisplayAds,
            };
        }

        public EatMePlayerStatsPD Stats(Account account)
        {
            return new EatMePlayerStatsPD
            {
                lastGameScore = account.LastGameScore,
                bestScore = account.BestScore,
                trophies = account.Trophies,
                bestTrophies = account.BestTrophies,
                topOneCnt = account.TopOneCount,
                gamesPlayed = account.GamesPlayed,
                registrationDate = account.RegistrationMs,
                tierOneWins = account.TierWins[0],
                tierTwoWins = account.TierWins[1],
                tierThreeWins = account.TierWins[2],
                tierFourWins = account.TierWins[3],
                tierFiveWins = account.TierWins[4],
            };
        }

        public EMPublicPlayerInfoPD PublicInfo(Account account)
        {
            var selected = account.GetFish(account.SelectedFish);
            return new EMPublicPlayerInfoPD
            {
                uniqueId = account.Id,
                displayName = account.Name,
                selectedFish = account.SelectedFish,
                collectedFishes = account.CollectedFish.Select(f => f.FishId).ToArray(),
                fishSkinId = selected != null ? selected.SkinId : (sbyte)0,
                karma = account.Karma,
            };
        }

        public SM_FISH_COLLECTION FishCollection(Account account)
        {
            return new SM_FISH_COLLECTION { fishes = account.Fish.Values.Select(f => FishInfo(account, f)).ToArray() };
        }

        /// <summary>A fish's data from the game's data with this account's levels, skin, stats and evolution states.</summary>
        public SM_FISH_INFO FishInfo(Account account, OwnedFish fish)
        {
            var def = Data.Fish(fish.FishId);
            return new SM_FISH_INFO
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
                rarity = def.rarity,
                lvlInfos = def.lvlInfos,
                evolutions = def.evolutions.Select((evo, i) => new SM_FISH_EVOLUTION_INFO
                {
                    evolution = evo.evolution,
                    fishState = fish.Evolutions[i].State,
                    fishFinishedBreedingTimeMs = fish.Evolutions[i].BreedingEndMs,
                    unlockCosts = evo.unlockCosts,
                    data = evo.data,
                }).ToArray(),
            };
        }

        /// <summary>
        /// A slot as the client keeps it. The client reads the template of every slot, empty ones
        /// too, so an empty slot carries the first slot bowl. A locked bowl's time left is its
        /// whole unlock time; an unlocking one's counts down to 0.
        /// </summary>
        public SM_FISHBOWL_SLOT BowlSlot(Account account, int slotId)
        {
            var slot = account.Slots[slotId];
            var template = slot.TemplateId >= 0 ? Data.Bowl(slot.TemplateId) : Data.Bowl(Data.slotBowls[0]);
            var timeLeft = 0;
            if (slot.State == FishBowlSlotState.LOCKED)
            {
                timeLeft = template.totalUnlockTimeSec;
            }
            else if (slot.State == FishBowlSlotState.UNLOCKING)
            {
                timeLeft = (int)Math.Max(0, (slot.UnlockEndMs - NowMs() + 999) / 1000);
            }
            return new SM_FISHBOWL_SLOT
            {
                slotId = (sbyte)slotId,
                state = slot.State,
                stateChangeTimeLeftSec = timeLeft,
                item = template,
                mayOpenByVideo = slotId == ExtraBowlSlot && slot.State == FishBowlSlotState.LOCKED,
                maySpeedUpByVideo = slot.State == FishBowlSlotState.UNLOCKING && timeLeft > 0,
            };
        }

        /// <summary>mayClaimDay is the cycle's day index to claim today, -1 once claimed.</summary>
        public SM_DAILY_REWARD_INFO DailyRewardInfo(Account account)
        {
            return new SM_DAILY_REWARD_INFO
            {
                mayClaimDay = (sbyte)(account.DailyRewardClaimedToday ? -1 : account.LoginDays - 1),
                loginDays = (sbyte)account.LoginDays,
                rewards = Data.dailyRewards.Select(id => Data.Bowl(id)).ToArray(),
                startDate = account.CycleStart.ToString("yyyy-MM-dd"),
                endDate = account.CycleStart.AddDays(DailyRewardCycleDays - 1).ToString("yyyy-MM-dd"),
            };
        }

        /// <summary>Progress is -1 once the reward is claimed.</summary>
        public SM_DAILY_TASK_INFO TaskInfo(TaskState task)
        {
            var def = Data.Task(task.TaskId);
            return new SM_DAILY_TASK_INFO
            {
                taskId = def.taskId,
                type = (DailyTaskType)def.type,
                period = def.period,
                progress = task.Progress,
                maxProgress = def.maxProgress,
                reward = Data.Bowl(def.rewardTemplateId),
                fishId = def.fishId,
            };
        }

        public SM_FRIEND_INFO FriendInfo(Account account, bool firstPacket)
        {
            return new SM_FRIEND_INFO
            {
                friendsList = account.Friends.Select(id => Accounts.Get(id)).Where(f => f != null).Select(f => FriendOf(account, f)).ToArray(),
                firstPacket = firstPacket,
            };
        }

        public FriendPD FriendData(Account friend)
        {
            return new FriendPD
            {
                id = friend.Id,
                facebookId = friend.FacebookId ?? string.Empty,
                displayName = friend.Name,
                online = IsOnline(friend.Id),
                publicInfo = PublicInfo(friend),
                stats = Stats(friend),
                activity = FriendActivity.NORMAL,
                gameEndSecLeft = 0,
                mayGiveGiftTimestampSec = 0,
                pwfState = PWF_STATE.NONE,
                pwfHostId = 0,
            };
        }
    }
}
