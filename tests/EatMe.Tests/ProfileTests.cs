using System;
using System.Linq;
using BranoVex.Util;
using EatMe.Leaderboard;
using EatMe.Mission;
using EatMe.OfflineReward;
using EatMe.Popup;
using EatMe.Profile;
using EatMe.Scripts.GameData;
using EatMe.Tutorial;
using GameServer;
using SmartLocalization;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace EatMeTests
{
    [Collection("Game")]
    public class ProfileTests
    {
        private readonly GameFixture game;

        public ProfileTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>The lobby shows the quest popup on entry to the battle page.</summary>
        private static void CloseQuestPopup()
        {
            // Closing only when visible keeps this a no-op on pages where the quest popup never
            // appeared.
            if (PopupController<QuestPopupController>.Instance.isVisible)
                Object.FindObjectOfType<QuestPopupView>().closeButton.onClick.Invoke();
        }

        /// <summary>The first-game setup popup, as the lobby's tutorial opens it.</summary>
        private static SetupNameTutorialPopupView ShowSetupName()
        {
            CloseQuestPopup();
            // Shows the popup directly rather than waiting for the tutorial, so the test does not
            // depend on the player's tutorial progress.
            PopupController<SetupNameTutorialPopupController>.Instance.Show();
            return Object.FindObjectOfType<SetupNameTutorialPopupView>();
        }

        [Fact]
        public void AGuestSetsItsNameAndSeesItInItsProfile()
        {
            var setup = ShowSetupName();
            setup.inputNameView.inputField.text = "Finley";
            setup.inputNameView.enterBtn.onClick.Invoke();
            // The control choice fades in after the name is entered; its button is tapped only
            // once the fade is complete.
            Assert.True(Engine.RunUntil(() => setup.chooseControlView.canvasGroup.alpha == 1, 5));
            setup.chooseControlView.joystickBtn.onClick.Invoke();
            Assert.False(PopupController<SetupNameTutorialPopupController>.Instance.isVisible);
            // The name reaches the server asynchronously, so the account is polled rather than
            // read once.
            Assert.True(Engine.RunUntil(() => game.Player.Name == "Finley", 5));

            Object.FindObjectOfType<LobbyTopBarView>().playerNameBtn.onClick.Invoke();
            var profile = PopupController<ProfilePopupController>.Instance;
            Assert.True(Engine.RunUntil(() => profile.isVisible, 5));
            var view = Object.FindObjectOfType<ProfilePopupView>();
            // Name, trophies and games played are compared as one array, so a failure shows all
            // three fields together.
            Assert.Equal(new[] { "Finley", game.Player.Trophies.ToString(), game.Player.GamesPlayed.ToString() },
                new[] { view.playerName.text, view.trophyText.text, view.GamePlayerdValue.ValueText.text });
            Assert.Equal(string.Format(LanguageManager.Instance.GetTextValue("GenericSetting_PlayerId"), game.Player.Id), view.playerId.text);
            view.CloseBtn.onClick.Invoke();
            Assert.False(profile.isVisible);
        }

        [Fact]
        public void TheLeaderboardShowsTheAccountsRankedByTrophiesWithThePlayersOwnRank()
        {
            Account first, second;
            int myRank;
            lock (game.Server.Sync)
            {
                first = game.Server.Accounts.FindOrCreate(LoginKind.Guest, "top-" + Guid.NewGuid(), null);
                second = game.Server.Accounts.FindOrCreate(LoginKind.Guest, "next-" + Guid.NewGuid(), null);
                // Trophy counts this high put both new accounts above every existing one, which is
                // why the rows below are expected at ranks 1 and 2.
                first.Trophies = 900000;
                second.Trophies = 800000;
                var me = game.Player;
                // Rank is one plus the accounts ahead: more trophies, or equal trophies and a
                // lower id. The player never counts itself, since its own id is not below itself.
                // Example: three accounts with more trophies and one tie with a smaller id gives
                // rank 5.
                myRank = 1 + game.Server.Accounts.All.Count(a => a.Trophies > me.Trophies || a.Trophies == me.Trophies && a.Id < me.Id);
            }
            // What the bottom bar's trophy button calls once the page is unlocked.
            ControllerLobbyBottomBar.Instance.OnTrophyTapped();
            var view = Object.FindObjectOfType<LobbyLeaderboardView>();
            // The board loads from the server; rows are read only after its loading panel hides.
            Assert.True(Engine.RunUntil(() => !view.LoadingPanel.activeSelf, 5));
            var rows = view.rankPanel.grid.GetComponentsInChildren<LobbyLeaderboardRankItemView>().Take(2);
            Assert.Equal(new[] { "1", first.Name, "900000", "2", second.Name, "800000" },
                rows.SelectMany(r => new[] { r.rankText.text, r.nameText.text, r.trophyText.text }));
            var mine = view.rankPanel.bottomPlayerDock.GetComponentInChildren<LobbyLeaderboardRankItemView>();
            Assert.Equal(new[] { myRank.ToString(), game.Player.Name }, new[] { mine.rankText.text, mine.nameText.text });
            ControllerLobbyBottomBar.Instance.OnStartPlayTapped();
            CloseQuestPopup();
        }

        /// <summary>From the lobby: the tournament page, its join button tapped; returns the page once the player is on the board.</summary>
        private LobbyLeaderboardView JoinTournament()
        {
            CloseQuestPopup();
            ControllerLobbyBottomBar.Instance.OnTournamentTapped();
            var view = Object.FindObjectOfType<LobbyLeaderboardView>();
            view.tournamentJoinPanelView.joinButton.onClick.Invoke();
            // Waits for both the server registration and the rank panel's fade-in, so the board
            // read afterwards already includes the player.
            Assert.True(Engine.RunUntil(() => game.Server.IsRegistered(game.Player) && view.rankPanel.canvasGroup.alpha == 1, 5));
            return view;
        }

        [Fact]
        public void AFinishedSeasonPaysThePlaceAndShowsTheFinalStanding()
        {
            var view = JoinTournament();
            var stars = GameDataContainer.PlayerData.TotalStarsCollected;
            var wins = game.Player.TierWins[0];
            lock (game.Server.Sync)
            {
                // One millisecond in the past, so the next visit to the tournament page finds the
                // season finished.
                game.Player.TournamentSeasonEndMs = Game.NowMs() - 1; // the season is over
                game.Player.GamesPlayed = Math.Max(1, game.Player.GamesPlayed); // it played its season; offline rewards wait for a first game
            }
            ControllerLobbyBottomBar.Instance.OnTournamentTapped();
            Assert.True(Engine.RunUntil(() => PopupController<TournamentRankUpPopupController>.Instance.isVisible, 5));
            // The test expects first place in this season to pay three stars, added to the count
            // taken before the season ended.
            Assert.Equal(stars + 3, GameDataContainer.PlayerData.TotalStarsCollected);
            Object.FindObjectOfType<TournamentRankUpPopupView>().closeButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => PopupController<OfflineRewardPopupController>.Instance.isVisible, 5));
            var reward = Object.FindObjectOfType<OfflineRewardPopupView>();
            // The final standing opens from the offline reward popup, which must stay open so its
            // claim button can be tapped after the standing is closed.
            reward.leaderboardBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => PopupController<LobbyLeaderboardFinalStandingPopupController>.Instance.isVisible, 5));
            var standing = Object.FindObjectOfType<LobbyLeaderboardFinalStandingPopupView>();
            Assert.Equal(new[] { "1", game.Player.Name }, new[] { standing.top3RankItems[0].rankText.text, standing.top3RankItems[0].nameText.text });
            // The player's docked copy shows the rank change where its row shows stars.
            var dock = standing.bottomPlayerDock.GetComponentInChildren<LobbyLeaderboardRankItemView>();
            Assert.Equal(new[] { true, false }, new[] { dock.rankDiffView.gameObject.activeSelf, dock.starsView.gameObject.activeSelf });
            standing.closeBtn.onClick.Invoke();
            reward.claimBtn.onClick.Invoke();
            // Claiming has to clear every popup, otherwise the profile tap below would land behind
            // one.
            Assert.True(Engine.RunUntil(() => PopupManager.Instance.activePopup == null, 5), "left open: " + PopupManager.Instance.activePopup);
            // The first place of a bronze season is a bronze win on the profile's tournament row.
            Object.FindObjectOfType<LobbyTopBarView>().playerNameBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => PopupController<ProfilePopupController>.Instance.isVisible, 5));
            var profile = Object.FindObjectOfType<ProfilePopupView>();
            Assert.True(Engine.RunUntil(() => profile.TournamentValue.ValueText1.text == (wins + 1).ToString(), 5), "bronze wins: " + profile.TournamentValue.ValueText1.text);
            profile.CloseBtn.onClick.Invoke();
            ControllerLobbyBottomBar.Instance.OnStartPlayTapped();
            CloseQuestPopup();
        }

        [Fact]
        public void TheTournamentBoardShowsThePlacesThePlayerLostSinceItWasLastRanked()
        {
            var view = JoinTournament();
            Account rival;
            lock (game.Server.Sync)
            {
                rival = game.Server.Accounts.FindOrCreate(LoginKind.Guest, "rival-" + Guid.NewGuid(), null);
                // Sharing the player's season end puts the rival on the same board.
                rival.TournamentSeasonEndMs = game.Player.TournamentSeasonEndMs;
                // A hundred points more puts the rival one place above the player, so the dock
                // should show a drop of one place in the down colour.
                rival.TournamentPoints = game.Player.TournamentPoints + 100;
            }
            ControllerLobbyBottomBar.Instance.OnTournamentTapped();
            var diff = view.rankPanel.bottomPlayerDock.GetComponentInChildren<LobbyLeaderboardRankItemView>().rankDiffView;
            Assert.True(Engine.RunUntil(() => diff.rankDiffText.text == "1", 5), "rank diff " + diff.rankDiffText.text);
            Assert.Equal(diff.rankDownColor, diff.rankDiffText.color);
            lock (game.Server.Sync)
                rival.TournamentSeasonEndMs = 0;
            ControllerLobbyBottomBar.Instance.OnStartPlayTapped();
            CloseQuestPopup();
        }

        [Fact]
        public void AnEmptyNameIsNotSubmitted()
        {
            var setup = ShowSetupName();
            var name = GameDataContainer.PlayerData.Name;
            setup.inputNameView.inputField.text = "";
            setup.inputNameView.enterBtn.onClick.Invoke();
            // Half a second of frames gives a submitted name time to move the popup on; nothing
            // should move here.
            Engine.Run(0.5);
            // The name input staying fully shown proves the empty entry did not advance to the
            // control choice.
            Assert.Equal(1, setup.inputNameView.canvasGroup.alpha);
            Assert.Equal(name, GameDataContainer.PlayerData.Name);
            // The back button closes the setup popup, returning to the lobby the fixture expects.
            PopupController<SetupNameTutorialPopupController>.Instance.OnAndroidBackButtonClicked();
        }
    }
}
