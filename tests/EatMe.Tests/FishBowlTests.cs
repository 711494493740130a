using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.FishBowl;
using EatMe.GameData;
using EatMe.GameOver;
using EatMe.Popup;
using EatMe.Scripts.GameData;
using EatMe.Tutorial;
using GameServer;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class FishBowlTests
    {
        private readonly GameFixture game;

        public FishBowlTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Only slots 0 to 3 are read, so the fifth slot that SetSlots fills is never among these.
        /// The bowls are sorted by unlock time, shortest first, so First is the quickest locked
        /// bowl and Last the slowest.
        /// </summary>
        private static FishBowl[] LockedBowls
        {
            get
            {
                return Enumerable.Range(0, 4).Select(FishBowlService.Instance.GetFishBowl)
                    .Where(b => b.State == FishBowlSlotState.LOCKED).OrderBy(b => b.TotalUnlockTimeInSec).ToArray();
            }
        }

        /// <summary>Taps the bowl's slot on the lobby's battle page; returns the bowl popup it opens.</summary>
        private static FishBowlPopupView TapSlot(FishBowl bowl)
        {
            var page = UnityEngine.Object.FindObjectOfType<LobbyStartPlayPageView>();
            page.FishBowlSlotViewPlaceholders[bowl.SlotId].GetComponentInChildren<FishBowlSlotView>().slotButton.onClick.Invoke();
            var popup = PopupController<FishBowlPopupController>.Instance;
            // The click only starts the opening, so frames must run until the popup is visible.
            Assert.True(Engine.RunUntil(() => popup.isVisible));
            return popup.GetComponentInChildren<FishBowlPopupView>();
        }

        /// <summary>Runs the request and frames until the server's word on the bowl's slot is in.</summary>
        private static void Answered(FishBowl bowl, Action request)
        {
            var updated = false;
            Action onUpdated = () => updated = true;
            // The handler is subscribed before the request is made, so an update raised during
            // request() itself is still caught.
            bowl.OnUpdated += onUpdated;
            request();
            Assert.True(Engine.RunUntil(() => updated));
            bowl.OnUpdated -= onUpdated;
        }

        /// <summary>
        /// Bowls of these templates (-1: none) in the slots from the first, as the server sends a
        /// slot; so no bowl an earlier test or match left (or left unlocking) is in the way.
        /// </summary>
        internal static void SetSlots(GameFixture game, params short[] templates)
        {
            // Waits on the last slot, which is the final one the loop sends. For SetSlots(game, 1,
            // 1, 2, -1, -1), slots 0 and 1 get template 1, slot 2 gets template 2, slots 3 and 4
            // become EMPTY, and the wait is on slot 4.
            Answered(FishBowlService.Instance.GetFishBowl(templates.Length - 1), () =>
            {
                // The server's Sync lock is held across every change to the player's slots and
                // every send.
                lock (game.Server.Sync)
                    for (var i = 0; i < templates.Length; i++)
                    {
                        game.Player.Slots[i] = new BowlSlot { State = templates[i] < 0 ? FishBowlSlotState.EMPTY : FishBowlSlotState.LOCKED, TemplateId = templates[i] };
                        game.Server.SendTo(game.Player.Id, game.Server.BowlSlot(game.Player, i));
                    }
            });
        }

        /// <summary>Opens the bowl now for diamonds, with shells enough whatever earlier tests spent; see Rewards.</summary>
        private List<string> OpenNow(FishBowl bowl)
        {
            // Buying the bowl now costs diamonds, so the balance is reset in case earlier tests
            // spent it.
            game.SetShells(1000);
            TapSlot(bowl).OpenNowButton.onClick.Invoke();
            return Rewards(bowl);
        }

        /// <summary>Waits for the opened bowl's reward popup and taps through it, and the fish part
        /// tutorial it may start, until all is closed; returns the currency amounts and item names it showed.</summary>
        private static List<string> Rewards(FishBowl bowl)
        {
            var rewards = PopupController<FishBowlRewardPopupController>.Instance;
            Assert.True(Engine.RunUntil(() => rewards.isVisible));
            // Once the reward popup shows, the slot must already be empty.
            Assert.Equal(FishBowlSlotState.EMPTY, bowl.State);
            var view = rewards.GetComponentInChildren<FishBowlRewardPopupView>();
            var shown = new List<string>();
            // Each frame taps any tutorial's button and records the reward shown, either the item
            // name or else the currency amount, then closes the popup. It stops once the popup is
            // hidden and no tutorial is left.
            Assert.True(Engine.RunUntil(() =>
            {
                foreach (var tutorial in UnityEngine.Object.FindObjectsOfType<LobbyTutorialActionView>())
                    tutorial.GetComponentInChildren<Button>().onClick.Invoke();
                if (rewards.isVisible)
                {
                    shown.Add(view.ItemRewardObject.activeSelf ? view.ItemNameText.text : view.GemAndCoinAmountText.text);
                    view.CloseButton.onClick.Invoke();
                }
                return !rewards.isVisible && !UnityEngine.Object.FindObjectsOfType<LobbyTutorialActionView>().Any();
            }));
            var evolution = UnityEngine.Object.FindObjectOfType<EvolutionTutorialPopupController>();
            // The evolution tutorial popup may or may not have opened, and it is dismissed with
            // the back button.
            if (evolution != null)
                evolution.OnAndroidBackButtonClicked();
            return shown;
        }

        [Fact]
        public void GuestUnlocksSpeedsUpAndOpensABowlAndFindsItsRewards()
        {
            SetSlots(game, 1, 1, 2, -1, -1); // a new guest's
            var bowl = LockedBowls.Last();
            var coins = game.Player.Coins;
            var items = game.Player.Items.ToDictionary(i => i.Key, i => i.Value);
            var popup = TapSlot(bowl);
            Answered(bowl, popup.StartUnlockButton.onClick.Invoke);
            Assert.Equal(FishBowlSlotState.UNLOCKING, bowl.State);
            Assert.True(popup.WatchVideoBtn.gameObject.activeSelf);
            Answered(bowl, popup.WatchVideoBtn.onClick.Invoke);
            // The video must take at least 30 minutes off the unlock time, yet leave some time
            // still to run.
            Assert.InRange(bowl.TimeLeftUntilUnlockInSec, 1, bowl.TotalUnlockTimeInSec - 30 * 60);
            var shown = OpenNow(bowl);

            // Coins gained are shown as "+N". For example, going from 100 to 250 coins shows
            // "+150".
            Assert.Contains("+" + (game.Player.Coins - coins), shown);
            var got = game.Player.Items.Where(i => i.Value > items.GetValueOrDefault(i.Key)).ToList();
            Assert.NotEmpty(got);
            // One name an item whatever its rarity: the template id's last digit is the rarity.
            Assert.All(got, i => Assert.Contains(LanguageManager.Instance.GetTextValue("ItemName_" + i.Key / 10), shown));
            // No untranslated key may be shown.
            Assert.DoesNotContain(shown, s => s.StartsWith("ItemName_"));
            // The client's cached player data must match what the server holds.
            Assert.Equal(game.Player.Coins, GameDataContainer.PlayerData.coin);
            Assert.Equal(game.Player.PremiumCurrency, GameDataContainer.PlayerData.PremiumCurrency);
            Assert.All(game.Player.Items, item => Assert.Equal(item.Value, PlayerGameDataService.Instance.GetItemCount(item.Key)));
        }

        [Fact]
        public void OpeningALockedBowlIsRefused()
        {
            SetSlots(game, 1, 1, 2, -1, -1); // a new guest's
            var bowl = LockedBowls.First();
            // Even a refusal sends the slot back, which is why Answered can still wait for
            // OnUpdated.
            Answered(bowl, () => FishBowlService.Instance.RequestOpenFishBowl(bowl.SlotId));
            Assert.Equal(FishBowlSlotState.LOCKED, bowl.State);
            Assert.Equal(FishBowlSlotState.LOCKED, game.Player.Slots[bowl.SlotId].State);
            Assert.False(PopupController<FishBowlRewardPopupController>.Instance.isVisible);
        }

        [Fact]
        public void ASecondUnlockIsRefusedWhileOneRuns()
        {
            SetSlots(game, 1, 1, 2, -1, -1); // a new guest's
            var first = LockedBowls[0];
            var second = LockedBowls[1];
            var popup = TapSlot(first);
            Answered(first, popup.StartUnlockButton.onClick.Invoke);
            popup.ClosePopup.onClick.Invoke();

            popup = TapSlot(second);
            // With one unlock already running, the button is hidden and a notice is shown instead.
            Assert.False(popup.StartUnlockButton.gameObject.activeSelf);
            Assert.True(popup.tooManyFishBowlProgesssText.gameObject.activeSelf);
            // The hidden button's handler is invoked anyway, to check that the request is still
            // refused.
            Answered(second, popup.StartUnlockButton.onClick.Invoke);
            Assert.Equal(FishBowlSlotState.LOCKED, second.State);
            popup.ClosePopup.onClick.Invoke();
            // The first bowl is opened here so it is not left unlocking for later tests.
            OpenNow(first);
        }

        [Fact]
        public void AfterAMatchTheExtraBowlIsSwappedForACommonOneThatAVideoOpens()
        {
            // Slot 4 holds a rare bowl, which the test treats as the match's extra reward.
            SetSlots(game, 1, 1, 2, -1, 2); // a new guest's, and a match's reward of a rare bowl in the extra slot
            var extra = FishBowlService.Instance.GetFishBowl(Game.ExtraBowlSlot);
            var common = FishBowlService.Instance.GetFishBowl(FishBowlService.Instance.GetLowestRaritySlotIdFromReward());
            Assert.Equal(FishBowlRarity.COMMON, common.Template.rarity);

            // A swap exchanges the templates of the two bowls, so the common slot turns rare and
            // the extra slot turns common.
            Answered(extra, () => ServiceGameOver.Instance.SwapFishBowl(common.SlotId));
            Assert.Equal(FishBowlRarity.RARE, common.Template.rarity);
            Assert.Equal(FishBowlRarity.COMMON, extra.Template.rarity);
            Assert.True(extra.CanUnlockedByVideo);
            // Rewards asserts that the bowl opened by the video ends up empty.
            ServiceGameOver.Instance.UnlockFishBowlForceFully(extra.SlotId, true);
            Rewards(extra);
        }
    }
}
