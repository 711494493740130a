/*
 * Drives the fish collection page through its buttons, as a player would, against the shared
 * fixture's server, and checks both the game's views and the server's account. Each test starts in
 * the lobby and opens a fish's evolution with OpenFish. It then hatches, collects, speeds up or
 * buys a skin, waits for the frame loop with Engine.RunUntil, and returns with BackToLobby. The
 * fixture and its account are shared by every test in the "Game" collection, so a test that
 * changes shells records them first and restores them with SetShells. Server-side changes are made
 * under game.Server.Sync and then sent to the client as packets.
 */
using System.Linq;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using EatMe.UI.Lobby_2_0;
using SmartLocalization;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class CollectionTests
    {
        /// <summary>
        /// Fish ids as sbyte, the type OpenFish, Cards and CloseCollected take.
        /// </summary>
        private const sbyte Shark = 2, PufferFish = 1;
        /// <summary>
        /// The one fixture of the "Game" collection; its server account and running game carry over
        /// from test to test.
        /// </summary>
        private readonly GameFixture game;

        public CollectionTests(GameFixture game)
        {
            this.game = game;
        }

        private static FishCollectionView Page
        {
            // Looked up on every access so it sees the scene as it is now; Single fails the test
            // unless exactly one page exists.
            get { return Object.FindObjectsOfType<FishCollectionView>().Single(); }
        }

        private static FishSetInfoLockedView Locked
        {
            // The locked panel of the info view for whichever evolution OpenFish last selected.
            get { return Page.fishSetInfoView.lockedView; }
        }

        private static LobbyStartPlayPageView StartPage
        {
            get { return Object.FindObjectsOfType<LobbyStartPlayPageView>().Single(); }
        }

        private static LobbyTopBarView TopBar
        {
            get { return Object.FindObjectsOfType<LobbyTopBarView>().Single(); }
        }

        private static EvoCollectedPopupController Collected
        {
            // The popup that shows a fish whose evolution was just collected or sped up.
            get { return PopupController<EvoCollectedPopupController>.Instance; }
        }

        [Fact]
        public void AGuestEvolvesASecondFishSelectsItAndSpeedsUpItsNextEvolution()
        {
            // The new account holds the parts of the shark's first two evolutions: it hatches the
            // shark, claims it once bred and plays it.
            OpenFish(Shark, 0);
            // Its parts, items 3 and 31, named by item whatever their rarity.
            var parts = Locked.GetComponentsInChildren<PartsView>().Select(p => p.PartName.text).ToList();
            // Expected names are the item keys passed through LanguageManager, so the comparison
            // is of shown text in the displayed order.
            Assert.Equal(new[] { "ItemName_3", "ItemName_31" }.Select(LanguageManager.Instance.GetTextValue), parts);
            // Guards against a lookup that fell back to the raw key, which would also make the
            // comparison above pass if both sides failed alike.
            Assert.DoesNotContain(parts, name => name.StartsWith("ItemName_"));
            Locked.HatchBtn.onClick.Invoke();
            // RunUntil returns whether the condition held within 5 seconds; the collect button
            // appears only once breeding has finished.
            Assert.True(Engine.RunUntil(() => Locked.CollectBtn.gameObject.activeInHierarchy, 5));
            Locked.CollectBtn.onClick.Invoke();
            // The collected popup must be closed before the info view behind it can be closed.
            CloseCollected(Shark);
            Page.fishSetInfoView.closeBtn.onClick.Invoke();
            // The grid can hold more than one card for the same fish, so the first is tapped and
            // every one of them must then show the selected mark.
            Cards(Shark).First().selectButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => game.Player.SelectedFish == Shark, 5));
            Assert.Equal(Shark, StartPage.fishIcon.FishId);
            Assert.True(Cards(Shark).All(c => c.selectedImage.enabled));
            // Going to the background keeps the chosen fish for the next start.
            EatMeGameLauncher.Instance.gameObject.SendMessage("OnApplicationPause", true);
            // The selected fish is saved under the SELECTED_FISH name only through the pause
            // message sent just before.
            Assert.Equal(Shark, PlayerPrefs.GetInt(SavedDataNames.SELECTED_FISH.ToString()));

            OpenFish(Shark, 1);
            Locked.HatchBtn.onClick.Invoke();
            // Waits until the speed-up cost reads 1, the amount the shells shown in the top bar
            // must then drop by.
            Assert.True(Engine.RunUntil(() => Locked.SpeedUpBtnCostText.text.StartsWith("1<"), 5));
            var shells = game.Player.PremiumCurrency;
            Locked.SpeedUpBtn.onClick.Invoke();
            CloseCollected(Shark);
            // With, say, 40 shells before, the top bar must read "39" after the speed-up.
            Assert.Equal((shells - 1).ToString(), TopBar.diamondText.text);
            // Evolutions[1] is the second evolution, the one just sped up.
            Assert.Equal(FishEvolutionState.UNLOCKED, game.Player.GetFish(Shark).Evolutions[1].State);

            Page.fishSetInfoView.statisticBtn.onClick.Invoke();
            var stats = PopupController<FishInfoPopupController>.Instance;
            Assert.True(stats.isVisible);
            // The statistics popup lists 9 rows for this fish.
            Assert.Equal(9, stats.GetComponentsInChildren<FishInfoItemView>().Length);
            stats.GetComponentInChildren<FishInfoPopupView>().closeBtn.onClick.Invoke();
            Assert.False(stats.isVisible);
            // The new guest's piranha selected again: the match tests play its egg.
            Page.fishSetInfoView.closeBtn.onClick.Invoke();
            // On the first tap the card is off-centre, which only scrolls it to the centre;
            // selection needs the second tap once it is centred.
            Cards(0).First().selectButton.onClick.Invoke(); // an off-centre card scrolls to the centre
            Assert.True(Engine.RunUntil(() => Page.FishSetScrollview.CenterItemId == 0, 5));
            Cards(0).First().selectButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => game.Player.SelectedFish == 0, 5));
            BackToLobby();
        }

        [Fact]
        public void ClaimingBeforeBredAndSpeedingUpWithoutShellsAreRefused()
        {
            var shells = game.Player.PremiumCurrency;
            // Puts these item counts on the account and the client before the puffer fish's second
            // evolution is hatched.
            Give(22, 2);
            Give(213, 4);
            OpenFish(PufferFish, 1);
            Locked.HatchBtn.onClick.Invoke();
            // A cost of 3 shells, so the 2 shells set below are one short.
            Assert.True(Engine.RunUntil(() => Locked.SpeedUpBtnCostText.text.StartsWith("3<"), 5));

            // A client whose clock ran ahead would offer the claim: it shows the fish claimed until
            // the server refuses, then breeding again.
            Locked.CollectBtn.onClick.Invoke();
            // The locked view is hidden as soon as the claim is tapped, before the server answers.
            Assert.False(Locked.gameObject.activeInHierarchy);
            Assert.True(Engine.RunUntil(() => Locked.SpeedUpBtn.gameObject.activeInHierarchy, 5));
            Assert.False(Collected.isVisible);
            // After the refusal the evolution is still breeding on the server.
            Assert.Equal(FishEvolutionState.BREEDING, game.Player.GetFish(PufferFish).Evolutions[1].State);

            game.SetShells(2);
            var sent = Server.INSTANCE.PacketsSent;
            Locked.SpeedUpBtn.onClick.Invoke();
            var notEnough = PopupController<NotEnoughCurrencyPopupController>.Instance;
            Assert.True(notEnough.isVisible);
            Assert.Equal(sent, Server.INSTANCE.PacketsSent);
            notEnough.ButtonClose.onClick.Invoke();
            // Restores the shells recorded at the start, so later tests see the account as before.
            game.SetShells(shells);
            BackToLobby();
        }

        [Fact]
        public void AGuestBuysASkinAndWearsIt()
        {
            var shells = game.Player.PremiumCurrency;
            // 15 shells; after buying, the top bar reads "5", so the bought skin cost 10.
            game.SetShells(15);
            OpenFish(0, 0);
            Page.fishSetInfoView.customizeBtn.onClick.Invoke();
            var skins = Page.fishSkinPanelView;
            Assert.True(Engine.RunUntil(() => skins.gameObject.activeInHierarchy, 5));
            // The last skin icon in the options, the skin with id 1 checked below.
            skins.optionView.GetComponentsInChildren<FishSkinIconView>().Last().button.onClick.Invoke();
            skins.detailsView.buyBtn.onClick.Invoke();
            // Waits on the client's collection, then checks the server's account agrees.
            Assert.True(Engine.RunUntil(() => FishCollectionService.Instance.GetCollectedFish(0).ActiveSkinId == 1, 5));
            Assert.Equal(1, game.Player.GetFish(0).SkinId);
            Assert.Equal("5", TopBar.diamondText.text);
            skins.backBtn.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Page.fishSetInfoView.gameObject.activeInHierarchy, 5));
            game.SetShells(shells);
            BackToLobby();
        }

        /// <summary>From the lobby, the fish page, the fish's card tapped to the centre, then its evolution's info.</summary>
        private static void OpenFish(sbyte fishId, int evolution)
        {
            // Waits for the top bar to finish counting an earlier test's gain, so the shell
            // asserts that follow see the final figure.
            GameFixture.TopBarSettled();
            StartPage.fishParentButton.onClick.Invoke();
            // The info button is tapped only when the card is not already centred.
            if (Page.FishSetScrollview.CenterItemId != fishId)
            {
                Cards(fishId).First().infoButton.onClick.Invoke();
            }
            // The evolution index is the position of the evolve view among the panel's children.
            Page.fishSetEvolvePanelView.GetComponentsInChildren<FishSetEvolveView>()[evolution].fishButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Page.fishSetInfoView.gameObject.activeInHierarchy, 5));
            Assert.Equal(evolution, Page.fishSetInfoView.SelectedEvolutionId);
        }

        private static FishSetView[] Cards(sbyte fishId)
        {
            // Every card in the scroll grid whose item id is this fish.
            return Page.FishSetScrollview.myGrid.GetComponentsInChildren<FishSetView>().Where(c => c.ItemId == fishId).ToArray();
        }

        /// <summary>The evolution collected popup shows the fish; it closes once its fish has grown in.</summary>
        private static void CloseCollected(sbyte fishId)
        {
            Assert.True(Engine.RunUntil(() => Collected.isVisible, 5));
            var view = Collected.GetComponentInChildren<EvoCollectedPopupView>();
            Assert.Equal(fishId, view.fishIcon.FishId);
            // The close button is tapped on each frame until the popup is hidden, since it does
            // not close before its fish has grown in.
            Assert.True(Engine.RunUntil(() => { view.closeBtn.onClick.Invoke(); return !Collected.isVisible; }, 5));
        }

        private static void BackToLobby()
        {
            Page.fishSetInfoView.closeBtn.onClick.Invoke();
            Page.backBtn.onClick.Invoke();
            // BackToLobby ends on the battle page, where every test in this class starts.
            Assert.Equal(PageType.BATTLE, LobbyController.Instance.currentPage);
        }

        /// <summary>Items as a reward would bring them: the account's on the server, and the client told.</summary>
        private void Give(short itemId, short amount)
        {
            lock (game.Server.Sync)
            {
                game.Player.Items[itemId] = amount;
            }
            game.Server.SendTo(game.Player.Id, new SM_ITEM_INFO { itemId = itemId, amount = amount });
            // Waits until the client's item count equals what the server now holds.
            Assert.True(Engine.RunUntil(() => PlayerGameDataService.Instance.GetItemCount(itemId) == amount, 5));
        }
    }
}
