// Part of the stand-in for the game's servers: the rewards beside the match. The daily login
// reward (one claim a day, the day of the account's login cycle), the daily, weekly and quest
// tasks (counted from the account's matches, paid once complete), the offline reward a login
// brings after time away, the achievements the client reports (paid once each) and the reward
// for updating the client (paid once).
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        private long nextOfflineRewardId = 1;

        /// <summary>Pays the day's bowl; a second claim the same day gets the info that says it is claimed.</summary>
        [PacketHandler]
        private void OnClaimDailyReward(Connection connection, CM_CLAIM_DAILY_REWARD packet)
        {
            var account = connection.Account;
            if (account.DailyRewardClaimedToday)
            {
                connection.Send(DailyRewardInfo(account));
                return;
            }
            account.DailyRewardClaimedToday = true;
            OpenBowl(connection, Data.Bowl(Data.dailyRewards[account.LoginDays - 1]));
            connection.Send(new SM_CLAIM_DAILY_REWARD());
        }

        /// <summary>
        /// Pays a complete task and marks it claimed; a task not complete (or claimed already)
        /// gets its info again and no reward.
        /// </summary>
        [PacketHandler]
        private void OnClaimTaskReward(Connection connection, CM_CLAIM_DAILY_TASK_REWARD packet)
        {
            var task = connection.Account.Tasks.FirstOrDefault(t => t.TaskId == packet.taskId);
            if (task == null)
            {
                return;
            }
            var def = Data.Task(task.TaskId);
            if (task.Progress < def.maxProgress)
            {
                connection.Send(TaskInfo(task));
                return;
            }
            task.Progress = -1;
            OpenBowl(connection, Data.Bowl(def.rewardTemplateId));
            connection.Send(new SM_DAILY_TASK_REWARD { result = SM.dailyTaskRewardResult.SUCCESS, taskId = task.TaskId });
        }

        /// <summary>
        /// Called where a match ends, with the player's result: each task not yet complete counts
        /// the match (a task for one fish only a match with that fish), and the tasks that moved
        /// are sent.
        /// </summary>
        public void CountMatchForTasks(Account account, DeathMatchEndEntry result)
        {
            foreach (var task in account.Tasks)
            {
                var def = Data.Task(task.TaskId);
                if (task.Progress >= 0 && task.Progress < def.maxProgress && (def.fishId < 0 || def.fishId == result.fishType))
                {
                    task.Progress++;
                    SendTo(account.Id, TaskInfo(task));
                }
            }
        }

        /// <summary>A login after the data's hours away brings a welcome back bonus; unclaimed ones come again at each login.</summary>
        [OnAuthed]
        private void GiveOfflineRewards(Connection connection)
        {
            var account = connection.Account;
            if (account.LastSeenMs > 0 && NowMs() - account.LastSeenMs >= Data.rewards.welcomeBackAfterHours * 3600000L)
            {
                account.OfflineRewards.Add(new SM_OFFLINE_REWARD
                {
                    id = nextOfflineRewardId++,
                    rewardType = OfflineRewardType.WELCOME_BONUS,
                    args = new string[0],
                    reward = Data.Bowl(Data.rewards.welcomeBackBowl),
                });
            }
            foreach (var reward in account.OfflineRewards)
            {
                connection.Send(reward);
            }
        }

        [OnClosed]
        private void RememberLastSeen(Connection connection)
        {
            connection.Account.LastSeenMs = NowMs();
        }

        /// <summary>Pays an offline reward the account holds; any other id is ignored.</summary>
        [PacketHandler]
        private void OnClaimOfflineReward(Connection connection, CM_CLAIM_OFFLINE_REWARD packet)
        {
            var reward = connection.Account.OfflineRewards.FirstOrDefault(r => r.id == packet.id);
            if (reward != null)
            {
                connection.Account.OfflineRewards.Remove(reward);
                OpenBowl(connection, reward.reward);
            }
        }

        /// <summary>Pays the achievements reported for the first time; those paid before are left out.</summary>
        [PacketHandler]
        private void OnAchievementDone(Connection connection, CM_ACHIEVEMENT_DONE packet)
        {
            var account = connection.Account;
            var rewards = packet.achievements.Where(account.RewardedAchievements.Add)
                .Select(id => new AchievementReward { id = id, chipsReward = Data.rewards.achievementCoins }).ToArray();
            if (rewards.Length > 0)
            {
                account.Coins += rewards.Sum(r => r.chipsReward);
                connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                connection.Send(new SM_ACHIEVEMENT_REWARD { rewards = rewards });
            }
        }

        /// <summary>
        /// A login with a newer client than the account's last login is paid for updating, once;
        /// a client older than the data's latest version is told an update is available, with the
        /// reward while it is still to be had.
        /// </summary>
        [OnAuthed]
        private void CheckClientUpdate(Connection connection)
        {
            var account = connection.Account;
            if (account.ClientVersion > 0 && connection.ClientVersion > account.ClientVersion && !account.UpdateRewarded)
            {
                account.UpdateRewarded = true;
                account.Coins += Data.rewards.updateCoins;
                connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                connection.Send(new SM_CLIENT_UPDATE_REWARD());
            }
            account.ClientVersion = connection.ClientVersion;
            if (connection.ClientVersion < Data.rewards.latestClientVersion)
            {
                connection.Send(new SM_CLIENT_UPDATE_AVAIL { reward = account.UpdateRewarded ? 0 : Data.rewards.updateCoins });
            }
        }
    }
}
