using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Config;
using EatMe.DailyReward;
using EatMe.GameOver;
using EatMe.Mission;
using EatMe.Movement;
using EatMe.OfflineReward;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.UI.Game;
using EatMe.UI.Generic;
using SmartLocalization;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class RewardsTests
    {
        private readonly GameFixture game;

        public RewardsTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>The player's coins as the client holds them (the top bar counts up to them once no popup is up).</summary>
        private static long Coins
        {
            get { return GameDataContainer.PlayerData.coin; }
        }

        /// <summary>
        /// Presses the back button on the popup over the lobby (the quest popup it shows on entry,
        /// tutorials) until cond holds; popups queued behind them come then.
        /// </summary>
        private static bool BackUntil(System.Func<bool> cond)
        {
            // Back is pressed only while cond fails, so the popup that makes cond true stays up;
            // the wait gives up after 20.
            return Engine.RunUntil(() =>
            {
                if (cond())
                {
                    return true;
                }
                PopupManager.Instance.ExecuteActivePopupAndroidBackButton();
                return false;
            }, 20);
        }

        /// <summary>The app goes to the background, whileAway happens, and it comes back: the game signs in again.</summary>
        private void Away(System.Action whileAway)
        {
            Engine.SendApplicationPause(true);
            // Changes are made only once the server sees the player offline, and under the
            // server's Sync lock so its thread does not read them halfway.
            Assert.True(Engine.RunUntil(() => !game.Server.IsOnline(game.Player.Id), 10));
            lock (game.Server.Sync)
            {
                whileAway();
            }
            // Resuming makes the client sign in again; callers wait for what that brings.
            Engine.SendApplicationPause(false);
        }

        /// <summary>Closes the quest popups a match leaves: the quest completed, then the list the lobby shows on entry.</summary>
        private static void CloseQuestPopups()
        {
            // The completion popup is closed before the quest list behind it.
            if (PopupController<QuestCompletePopupController>.Instance.isVisible)
            {
                Object.FindObjectOfType<QuestCompletePopupView>().okButton.onClick.Invoke();
            }
            if (PopupController<QuestPopupController>.Instance.isVisible)
            {
                Object.FindObjectOfType<QuestPopupView>().closeButton.onClick.Invoke();
            }
        }

        /// <summary>What the lobby's daily reward button calls (it opens once four games are played).</summary>
        private static DailyRewardView OpenDailyReward()
        {
            DailyRewardService.Instance.TryQueueToPromptPopup();
            Assert.True(PopupController<DailyRewardPopupController>.Instance.isVisible);
            return PopupController<DailyRewardPopupController>.Instance.GetComponentInChildren<DailyRewardView>();
        }

        /// <summary>
        /// Plays a match from the lobby, the first games' tutorials skipped, steering to food until
        /// the fish has eaten five, then inMatch; taps through the game over back to the lobby.
        /// </summary>
        private static void PlayMatch(System.Action inMatch = null)
        {
            // A game over's intro left running clears the world when it ends, the next match's too.
            Assert.True(Engine.RunUntil(() => !Object.FindObjectsOfType<GameOverView>().Any(v => v.IsPlayingIntroSequence), 15));
            // Tap controls are what MatchTests.Steer drives.
            PopupController<ControllerPopupSettings>.Instance.SetMovementControls(MovementType.TAP);
            var me = MatchTests.Play(GameType.DEATH_MATCH);
            var tap = Object.FindObjectOfType<TapControls>();
            // With &&, the food count is checked only on frames where Steer returns true.
            Assert.True(Engine.RunUntil(() => MatchTests.Steer(tap, me) && me.FoodEatenCount >= 5, 15), "the fish ate no food");
            if (inMatch != null)
            {
                inMatch();
            }
            Assert.True(Engine.RunUntil(() => GameOverController.Instance.IsShowing, 30), "the match did not end");
            var view = Object.FindObjectOfType<GameOverView>();
            // The continue button is pressed only after the intro ends and it is active, and the
            // reward popup's claim follows it.
            Assert.True(Engine.RunUntil(() => !view.IsPlayingIntroSequence && view.ContinueButton.gameObject.activeSelf, 20));
            view.ContinueButton.onClick.Invoke();
            view.RewardPopupView.claimButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => GameFixture.InLobby && !GameOverController.Instance.IsShowing, 5));
        }

        [Fact]
        public void GuestClaimsItsDailyRewardAndSeesTheDayClaimed()
        {
            var coins = Coins;
            var view = OpenDailyReward();
            Assert.Equal(LanguageManager.Instance.GetTextValue("Claim_Now"), view.ClaimText.text);
            // The check mark for today sits at index LoginDays - 1, e.g. index 1 on the second
            // login day.
            Assert.True(view.CheckImageList[game.Player.LoginDays - 1].gameObject.activeSelf);
            view.ClaimButton.onClick.Invoke();
            // The client's coins must both rise and equal the server account's.
            Assert.True(Engine.RunUntil(() => Coins > coins && Coins == game.Player.Coins, 10), "no coins came");

            view = OpenDailyReward();
            // Once claimed, the button reads Button_Ok and pressing it only closes the popup.
            Assert.Equal(LanguageManager.Instance.GetTextValue("Button_Ok"), view.ClaimText.text);
            view.ClaimButton.onClick.Invoke();
            Assert.False(PopupController<DailyRewardPopupController>.Instance.isVisible);
        }

        [Fact]
        public void ASecondDailyClaimTheSameDayIsRefused()
        {
            // A fresh guest over the raw protocol, so the fixture player's own daily claim is left
            // alone.
            using (var peer = ProtocolPeer.Guest())
            {
                peer.Login();
                peer.Send(new CM_CLAIM_DAILY_REWARD());
                peer.Expect<SM_CLAIM_DAILY_REWARD>();
                // Coins are read after the first claim is paid, so any second payment would show.
                var coins = game.Server.Accounts.Get(peer.AccountId).Coins;
                peer.Send(new CM_CLAIM_DAILY_REWARD());
                // The refusal comes as an info packet with mayClaimDay -1.
                Assert.Equal(-1, peer.Expect<SM_DAILY_REWARD_INFO>().mayClaimDay);
                Assert.Equal(coins, game.Server.Accounts.Get(peer.AccountId).Coins);
            }
        }

        [Fact]
        public void ATaskClaimedBeforeItIsCompleteIsRefused()
        {
            MissionService.Instance.ShowQuestPopup();
            var tasks = Object.FindObjectOfType<QuestPopupView>().TasksView;
            var weekly = MissionService.Instance.MissionPeriod[DailyTaskPeriod.WEEKLY];
            Assert.False(weekly.Completed);
            // The button is hidden, but onClick.Invoke runs its handler anyway, sending the claim
            // as if it were pressed.
            Assert.False(tasks.WeeklyQuestView.claimButton.gameObject.activeSelf);
            var coins = game.Player.Coins;
            var answered = false;
            // OnQuestStatesUpdated marks the server's answer arriving.
            System.Action onUpdate = () => answered = true;
            MissionService.Instance.OnQuestStatesUpdated += onUpdate;
            tasks.WeeklyQuestView.claimButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => answered, 10));
            MissionService.Instance.OnQuestStatesUpdated -= onUpdate;
            Assert.False(weekly.HasClaimed);
            Assert.Equal(coins, game.Player.Coins);
            Assert.False(PopupController<QuestPopupController>.Instance.isVisible);
        }

        [Fact]
        public void AQuestCompletedByAMatchIsClaimedAndPaid()
        {
            PlayMatch();
            // The quest with task id 3 is the one the match is expected to complete.
            var quest = MissionService.Instance.GetQuestMisions().Single(q => q.TaskId == 3);
            Assert.True(quest.Completed);
            MissionService.Instance.ShowQuestPopup();
            Object.FindObjectOfType<QuestPopupView>().allQuestBtn.button.onClick.Invoke();
            // Only the row active in the hierarchy counts, as rows for the same task may exist
            // inactive.
            var row = Object.FindObjectsOfType<QuestItemView>().Single(r => r.TaskId == quest.TaskId && r.gameObject.activeInHierarchy);
            var coins = Coins;
            row.claimButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !MissionService.Instance.GetQuestMisions().Contains(quest) && Coins > coins, 10));
            // The server marks a claimed task with progress -1.
            Assert.Equal(-1, game.Player.Tasks.Single(t => t.TaskId == quest.TaskId).Progress);
            Assert.Equal(game.Player.Coins, Coins);
            CloseQuestPopups();
        }

        [Fact]
        public void TheOfflineRewardAfterADayAwayIsClaimed()
        {
            // One match is played first when the player has none.
            if (game.Player.GamesPlayed == 0)
            {
                PlayMatch();
            }
            // LastSeenMs goes back 25 hours (90,000,000 ms), so the sign-in sees more than a day
            // away.
            Away(() => game.Player.LastSeenMs -= 25 * 3600000L);
            var popup = PopupController<OfflineRewardPopupController>.Instance;
            Assert.True(BackUntil(() => popup.isVisible), "no offline reward shown");
            var coins = Coins;
            popup.GetComponentInChildren<OfflineRewardPopupView>().claimBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Coins > coins && Coins == game.Player.Coins, 10));
            Assert.Empty(game.Player.OfflineRewards);
            Assert.False(popup.isVisible);
        }

        [Fact]
        public void AnAchievementReachedInAMatchIsReportedAndRewardedOnce()
        {
            // The poop button is pressed mid-match, which is expected to earn FIRST_BABY.
            PlayMatch(() => Object.FindObjectOfType<GameView>().ButtonPoop.onClick.Invoke());
            Assert.Contains(AchievementID.FIRST_BABY, game.Player.RewardedAchievements);
            var coins = game.Player.Coins;
            // The client reports the achievement again; after a second of frames the coins must
            // not have changed.
            BranoVex.Network.Server.INSTANCE.SendPacket(new CM_ACHIEVEMENT_DONE { achievements = new[] { AchievementID.FIRST_BABY } });
            Engine.RunUntil(() => false, 1);
            Assert.Equal(coins, game.Player.Coins);
            CloseQuestPopups();
        }

        [Fact]
        public void UpdatingTheClientIsRewardedOnce()
        {
            var auth = ConfigService.Instance.Config.AuthConfig;
            var version = auth.ClientVersion;
            // The expected total is the current coins plus the data's updateCoins.
            var paid = Coins + game.Server.Data.rewards.updateCoins;
            var popup = PopupController<GenericPopupController>.Instance;
            var view = popup.GetComponentInChildren<GenericPopupView>(true);
            try
            {
                Away(() => auth.ClientVersion = version + 1);
                Assert.True(Engine.RunUntil(() => popup.isVisible && view.titleText.text == LanguageManager.Instance.GetTextValue("update_successful_title") && Coins == paid, 20));
                // The popup's first button closes it.
                view.ButtonsParent.GetComponentsInChildren<GenericButtonView>()[0].button.onClick.Invoke();
                // A further version bump signs in without a popup or payment.
                Away(() => auth.ClientVersion = version + 2);
                Assert.True(Engine.RunUntil(() => GameFixture.InLobby && game.Server.IsOnline(game.Player.Id), 20));
                Engine.RunUntil(() => false, 0.5);
                Assert.False(popup.isVisible);
                Assert.Equal(paid, Coins);
            }
            finally
            {
                // Restored so later tests sign in with the configured version.
                auth.ClientVersion = version;
            }
        }
    }
}
