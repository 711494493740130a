using System.Collections.Generic;
using System.Linq;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.GPGConstants;
using EatMe.Scripts.Util;
using UnityEngine.SocialPlatforms;

namespace EatMe.Achievement
{
    /// <summary>
    /// Counts the player's feats during a match and reports the achievements they earn to the
    /// sign-in service through LoginService, and each one unlocked to the game's server, which
    /// pays it once (SM_ACHIEVEMENT_REWARD). Counters go back to zero at each match; an
    /// achievement already unlocked (as the service reported at sign-in, or since) is not
    /// reported again.
    /// </summary>
    public class AchievementService : MonoSingleton<AchievementService>
    {
        /// <summary>
        /// The progress the social API treats as unlocked.
        /// </summary>
        private const double UNLOCKED_PROGRESS = 100.0;

        private const int DOUBLE_SPLITS = 2;
        private const int AS_A_TEAM_SPLITS = 4;
        private const int MEDIUM_FISH_POINTS = 100;
        private const int HUGE_FISH_POINTS = 500;
        private const int MONSTER_FISH_POINTS = 1000;
        private const int ON_LEADERBOARD_POSITION = 5;

        private static readonly AchievementData FirstKill = new AchievementData(AchievementID.FIRST_KILL, GPGSIDs.achievement_first_kill, false);
        private static readonly AchievementData Killer = new AchievementData(AchievementID.KILLER, GPGSIDs.achievement_killer, true);
        private static readonly AchievementData Assassin = new AchievementData(AchievementID.ASSASSIN, GPGSIDs.achievement_assassin, true);
        private static readonly AchievementData FirstBaby = new AchievementData(AchievementID.FIRST_BABY, GPGSIDs.achievement_first_baby, false);
        private static readonly AchievementData EggShooter = new AchievementData(AchievementID.EGG_SHOOTER, GPGSIDs.achievement_egg_shooter, true);
        private static readonly AchievementData PolutingTheOcean = new AchievementData(AchievementID.POLUTING_THE_OCEAN, GPGSIDs.achievement_poluting_the_ocean, true);
        private static readonly AchievementData Tasty = new AchievementData(AchievementID.TASTY, GPGSIDs.achievement_tasty, true);
        private static readonly AchievementData HateBomb = new AchievementData(AchievementID.HATE_BOMB, GPGSIDs.achievement_hate_bomb, false);
        private static readonly AchievementData BombLover = new AchievementData(AchievementID.BOMB_LOVER, GPGSIDs.achievement_bomb_lover, true);
        private static readonly AchievementData Double = new AchievementData(AchievementID.DOUBLE, GPGSIDs.achievement_double, false);
        private static readonly AchievementData AsATeam = new AchievementData(AchievementID.AS_A_TEAM, GPGSIDs.achievement_as_a_team, false);
        private static readonly AchievementData MediumFish = new AchievementData(AchievementID.BE_A_MEDIUM_FISH, GPGSIDs.achievement_be_a_medium_fish, false);
        private static readonly AchievementData HugeFish = new AchievementData(AchievementID.BE_A_HUGE_FISH, GPGSIDs.achievement_be_a_huge_fish, false);
        private static readonly AchievementData MonsterFish = new AchievementData(AchievementID.BE_A_MONSTER_FISH, GPGSIDs.achievement_be_a_monster_fish, false);
        private static readonly AchievementData GetOnLeaderboard = new AchievementData(AchievementID.GET_ON_LEADERBOARD, GPGSIDs.achievement_get_on_leaderboard, false);
        private static readonly AchievementData AlwaysNo2 = new AchievementData(AchievementID.ALWAYS_NO2, GPGSIDs.achievement_always_no2, false);
        private static readonly AchievementData AlwaysAtTheTop = new AchievementData(AchievementID.ALWAYS_AT_THE_TOP, GPGSIDs.achievement_always_at_the_top, false);
        private static readonly AchievementData Target = new AchievementData(AchievementID.TARGET, GPGSIDs.achievement_target, true);

        /// <summary>
        /// The most pieces the player's fish has been split into in this match.
        /// </summary>
        public int splitCount;

        private int biggestPoints;
        private int bestLeaderboardPosition = int.MaxValue;

        private readonly HashSet<string> unlockedAchievements = new HashSet<string>();
        private readonly HashSet<AchievementID> rewardedAchievements = new HashSet<AchievementID>();

        protected override void Awake()
        {
            base.Awake();
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        /// <summary>
        /// The server paid these (the coins come with SM_CHIPS_UPDATED), so they are not sent
        /// again even when the sign-in service's report fails and unlocks them anew.
        /// </summary>
        [PacketListener]
        private void OnReceivedAchievementReward(SM_ACHIEVEMENT_REWARD packet)
        {
            foreach (var reward in packet.rewards)
            {
                rewardedAchievements.Add(reward.id);
            }
        }

        /// <summary>
        /// The sign-in service's record of the player's achievements, loaded at sign-in.
        /// </summary>
        public void OnReceivingAchievmentData(List<IAchievement> achievements)
        {
            foreach (var achievement in achievements.Where(a => a.completed))
            {
                unlockedAchievements.Add(achievement.id);
            }
        }

        public void ResetCounters()
        {
            splitCount = 0;
            biggestPoints = 0;
            bestLeaderboardPosition = int.MaxValue;
        }

        public void UpdateEatFishCount(int count)
        {
            Unlock(FirstKill);
            Increment(Killer, count);
            Increment(Assassin, count);
        }

        /// <summary>
        /// The fish's eggs are what it drops in the sea.
        /// </summary>
        public void UpdateLayEggCount(int count)
        {
            Unlock(FirstBaby);
            Increment(EggShooter, count);
            Increment(PolutingTheOcean, count);
        }

        public void UpdateEatEggCount(int count)
        {
            Increment(Tasty, count);
        }

        public void UpdateBombTrappCount(int count)
        {
            Unlock(HateBomb);
            Increment(BombLover, count);
        }

        public void UpdateSplitCount(int splits)
        {
            if (splits >= DOUBLE_SPLITS)
            {
                Unlock(Double);
            }
            if (splits >= AS_A_TEAM_SPLITS)
            {
                Unlock(AsATeam);
            }
        }

        /// <summary>
        /// The fish grows with its match points.
        /// </summary>
        public void UpdateFishSize(int points)
        {
            if (points <= biggestPoints)
            {
                return;
            }
            biggestPoints = points;

            if (points >= MEDIUM_FISH_POINTS)
            {
                Unlock(MediumFish);
            }
            if (points >= HUGE_FISH_POINTS)
            {
                Unlock(HugeFish);
            }
            if (points >= MONSTER_FISH_POINTS)
            {
                Unlock(MonsterFish);
            }
        }

        public void UpdateLeaderBoardPos(int position)
        {
            if (position >= bestLeaderboardPosition)
            {
                return;
            }
            bestLeaderboardPosition = position;

            if (position <= ON_LEADERBOARD_POSITION)
            {
                Unlock(GetOnLeaderboard);
            }
            if (position == 2)
            {
                Unlock(AlwaysNo2);
            }
            if (position == 1)
            {
                Unlock(AlwaysAtTheTop);
            }
        }

        /// <summary>
        /// Only coins gained count; a drop in the count is ignored.
        /// </summary>
        public void UpdateCoinCount(int coins)
        {
            if (coins > 0)
            {
                Increment(Target, coins);
            }
        }

        private void Unlock(AchievementData achievement)
        {
            if (unlockedAchievements.Contains(achievement.googleId))
            {
                return;
            }
            var loginService = MonoSingleton<LoginService>.Instance;
            if (loginService == null)
            {
                return;
            }
            // Marked at once so later feats do not report it again; when the service answers that
            // the report failed, the next feat reports it again.
            unlockedAchievements.Add(achievement.googleId);
            if (!rewardedAchievements.Contains(achievement.id))
            {
                Server.INSTANCE.SendPacket(new CM_ACHIEVEMENT_DONE { achievements = new[] { achievement.id } });
            }
            loginService.ReportProgress(achievement, UNLOCKED_PROGRESS, success =>
            {
                if (!success)
                {
                    unlockedAchievements.Remove(achievement.googleId);
                }
            });
        }

        private void Increment(AchievementData achievement, int steps)
        {
            var loginService = MonoSingleton<LoginService>.Instance;
            if (loginService != null && steps > 0 && !unlockedAchievements.Contains(achievement.googleId))
            {
                loginService.ReportProgress(achievement, steps, null);
            }
        }
    }
}
