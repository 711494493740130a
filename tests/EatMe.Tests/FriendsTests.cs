/*
 * Tests the friends page with a second client, a ProtocolPeer logged in as a guest next to the
 * game. The test drives the game through its buttons and services, while the peer sends packets
 * with Send and waits for the server's answers with Expect. Server accounts are read and changed
 * only under game.Server.Sync. Each test opens the page with OpenFriends and ends with
 * BackToLobby, which fails if a popup is left showing. The using block disposes the peer at the
 * end. Befriend makes both friends without an invitation, and Row finds the peer's row on the page
 * by its display name.
 */
using System.Linq;
using Assets.EatMe.Scripts.FriendList;
using Assets.EatMe.Scripts.PlayingTogether;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.FriendList;
using EatMe.GameState;
using EatMe.Mission;
using EatMe.Popup;
using EatMe.Tutorial;
using EatMe.UI.Lobby;
using EatMe.UI.Lobby_2_0;
using GameServer;
using UnityEngine;
using UnityStandIn;
using Xunit;
using SmartLocalization;
using Object = UnityEngine.Object;

namespace EatMeTests
{
    [Collection("Game")]
    public class FriendsTests
    {
        /// <summary>
        /// The shared fixture; its signed-in player is the one the peer befriends.
        /// </summary>
        private readonly GameFixture game;

        public FriendsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ASearchByIdShowsTheProfileAndAnAcceptedRequestMakesBothFriendsAndOnline()
        {
            using (var peer = Peer())
            {
                // Opens the friends page and searches for the peer's own account id.
                var search = Search(OpenFriends(), peer.AccountId);
                Assert.Equal(LanguageManager.Instance.GetTextValue("SearchById_FoundFriendHeader"), search.Heading.text);
                // The invite line is the localized template with the peer's server-side name
                // filled in.
                Assert.Equal(string.Format(LanguageManager.Instance.GetTextValue("SearchById_InviteString"), NameOf(peer)), search.InviteText.text);
                Assert.True(search.FriendFoundGroup.activeSelf);
                search.InviteButton.onClick.Invoke();
                // The invitation reaches the peer carrying the game player's name as the inviter's
                // display name.
                Assert.Equal(game.Player.Name, peer.Expect<SM_FRIEND_INVITATION>().inviterData.displayName);
                peer.Send(new CM_FRIEND_INVITATION_RESPONSE { inviterId = game.Player.Id, accept = true });
                // The game is connected, so the friend data the peer receives for it is marked
                // online.
                Assert.True(peer.Expect<SM_NEW_FRIEND_DATA>().friendData.online);
                Assert.True(Engine.RunUntil(() => Row(peer) != null, 5));
                Assert.Equal(LanguageManager.Instance.GetTextValue("Friends_online"), Row(peer).status.text);
                // Checks the server side too: the peer's account now lists the player as a friend.
                lock (game.Server.Sync)
                    Assert.Contains(game.Player.Id, Account(peer).Friends);
                BackToLobby();
            }
        }

        [Fact]
        public void AGiftGivenIsClaimedByTheOther()
        {
            using (var peer = Peer())
            {
                var page = OpenFriends();
                Befriend(peer);
                // Karma before the gift, to compare with what the peer sees in the profile.
                var karma = game.Player.Karma;
                Row(peer).giftButton.onClick.Invoke();
                // Waits for a gift count packet whose count is 1.
                peer.Expect<SM_SELF_GIFT_COUNT>(p => p.count == 1);
                // The giver's karma rose, as its profile shows others.
                peer.Send(new CM_PROFILE_REQUEST { uniqueId = game.Player.Id });
                // For example, karma 10 and karmaPerGift 2 must show as 12 in the profile the peer
                // receives.
                Assert.Equal(karma + game.Server.Data.rewards.karmaPerGift, peer.Expect<SM_PROFILE_RESPONSE>().publicInfo.karma);
                var coins = Account(peer).Coins;
                peer.Send(new CM_CLAIM_GIFT_ITEM());
                var claim = peer.Expect<SM_CLAIM_GIFT_RESPONSE>();
                Assert.Equal(GiftResult.SUCCESS, claim.result);
                // The gold reward is added to the peer's coins on the server; 100 coins and a gold
                // reward of 20 must give 120.
                Assert.Equal(coins + claim.rewards.Single().rewards.Single(r => r.type == FishBowlRewardType.GOLD).value, Account(peer).Coins);
                // The giver may give that friend again only tomorrow; the friend's gift fills its box.
                Assert.True(Engine.RunUntil(() => Row(peer).giftButton.targetGraphic.color == Color.gray, 5));
                peer.Send(new CM_GIVE_GIFT { playerId = game.Player.Id });
                // The peer's gift fills one of the five slots in the player's gift box.
                Assert.True(Engine.RunUntil(() => page.GiftCountText.text == "1/5", 5));
                BackToLobby();
            }
        }

        [Fact]
        public void ARoomCreatedAndJoinedStartsOneMatchWithBothPlayersInIt()
        {
            using (var peer = Peer())
            {
                var page = OpenFriends();
                Befriend(peer);
                // Starting a friends game makes the player host, and the server tells the peer the
                // host state.
                page.startFriendsGameButton.onClick.Invoke();
                Assert.True(PopupController<CreateFriendsRoomPopupController>.Instance.isVisible);
                Assert.Equal(PWF_STATE.HOST, peer.Expect<SM_PWF_STATE_UPDATE>().state);
                // The peer joins the room as a peer of the player.
                peer.Send(new CM_PWF_SET_STATE { state = PWF_STATE.PEER, hostId = game.Player.Id });
                // Waits until the game's friend list shows the peer in the PEER state, so starting
                // finds a joined friend.
                Assert.True(Engine.RunUntil(() => FriendService.Instance.GetFriends().Any(f => f.PlayerId == peer.AccountId && f.pwfState == PWF_STATE.PEER), 5));
                // What the room popup's start button calls once a friend joined.
                Singleton<CreateFriendsRoomService>.Instance.StartFriendsGameRoom();
                // Entering the match can take longer than a page change, hence 10 seconds.
                Assert.True(Engine.RunUntil(() => GameStateService.Instance.CurrentState == GameState.TABLE, 10));
                var start = peer.Expect<SM_PWF_START_GAME>();
                // The peer joins the match with the player id carried by its start packet.
                peer.Send(new CM_PLAY_WITH_FRIEND { gameType = GameType.DEATH_MATCH, friendToJoinId = start.playerId });
                Assert.True(Engine.RunUntil(() => GameService.Instance.GetPlayerData(peer.AccountId) != null, 5));
                lock (game.Server.Sync)
                    Assert.Same(game.Server.WorldOf(game.Player.Id), game.Server.WorldOf(peer.AccountId));
                GameService.Instance.RequestQuit();
                // Quitting returns the game to the lobby before the page is reset.
                Assert.True(Engine.RunUntil(() => GameFixture.InLobby, 10));
                BackToLobby();
            }
        }

        [Fact]
        public void ASearchForAnUnknownIdShowsTheNotFoundAnswer()
        {
            long unknown;
            lock (game.Server.Sync)
                unknown = game.Server.Accounts.All.Max(a => a.Id) + 1000;
            var search = Search(OpenFriends(), unknown);
            Assert.Equal(LanguageManager.Instance.GetTextValue("SearchById_InvalidIdHeader"), search.Heading.text);
            Assert.False(search.FriendFoundGroup.activeSelf);
            search.CloseButton.onClick.Invoke();
            BackToLobby();
        }

        [Fact]
        public void ADeclinedRequestLeavesBothUnfriended()
        {
            using (var peer = Peer())
            {
                OpenFriends();
                // The request comes from the peer, so it is the game that receives it.
                peer.Send(new CM_SEND_FRIEND_INVITATION { invitedId = game.Player.Id });
                // Waits until the game's service holds the peer's request before the page is
                // opened again.
                Assert.True(Engine.RunUntil(() => FriendService.Instance.FriendRequests.Any(r => r.id == peer.AccountId), 5));
                OpenFriends(); // the friends tab tapped again shows the requests
                var requests = PopupController<FriendRequestPopupController>.Instance;
                Assert.True(requests.isVisible);
                // The peer's request row is found by the peer's name and rejected.
                requests.GetComponentsInChildren<FriendRequestObject>().Single(r => r.Name.text == NameOf(peer)).RejectButton.onClick.Invoke();
                Assert.False(requests.isVisible);
                // The server handles the rejection a little later, so the request's removal is
                // waited for.
                Assert.True(Engine.RunUntil(() => { lock (game.Server.Sync) return !game.Server.HasFriendRequest(game.Player.Id, peer.AccountId); }, 5));
                lock (game.Server.Sync)
                    Assert.False(game.Player.Friends.Contains(peer.AccountId) || Account(peer).Friends.Any());
                // No row on the page for the peer.
                Assert.Null(Row(peer));
                BackToLobby();
            }
        }

        private static ProtocolPeer Peer()
        {
            // A fresh guest account, logged in before it is used.
            var peer = ProtocolPeer.Guest();
            peer.Login();
            return peer;
        }

        private Account Account(ProtocolPeer peer)
        {
            // Locks are reentrant for the same thread, so NameOf's lock around this call is
            // allowed.
            lock (game.Server.Sync)
                return game.Server.Accounts.Get(peer.AccountId);
        }

        private string NameOf(ProtocolPeer peer)
        {
            lock (game.Server.Sync)
                return Account(peer).Name;
        }

        /// <summary>Both linked on the server, and the game told, as an accepted request does.</summary>
        private void Befriend(ProtocolPeer peer)
        {
            lock (game.Server.Sync)
            {
                Account(peer).Friends.Add(game.Player.Id);
                game.Player.Friends.Add(peer.AccountId);
                // The friend data the player's client would get from an accepted request, sent
                // while both lists are already updated.
                game.Server.SendTo(game.Player.Id, new SM_NEW_FRIEND_DATA { friendData = game.Server.FriendOf(game.Player, Account(peer)) });
            }
            // Waits until the page shows the new friend's row.
            Assert.True(Engine.RunUntil(() => Row(peer) != null, 5));
        }

        /// <summary>The friend's row on the open friends page; null when it has none.</summary>
        private FriendDataView Row(ProtocolPeer peer)
        {
            var name = NameOf(peer);
            // Matches on the row's name text; null when no row shows that name.
            return Object.FindObjectOfType<LobbyFriendsView>().friendGridView.grid.GetComponentsInChildren<FriendDataView>().FirstOrDefault(r => r.name.text == name);
        }

        /// <summary>The friends page, after the popups the lobby shows on entry are closed.</summary>
        private static LobbyFriendsView OpenFriends()
        {
            CloseLobbyPopups();
            LobbyController.Instance.ChangePageFromOutside(PageType.FRIENDS);
            // One frame so the newly chosen page is built before it is looked up.
            Engine.RunFrame();
            return Object.FindObjectOfType<LobbyFriendsView>();
        }

        /// <summary>The search popup from the friends page with the id typed in and searched; waits for the answer.</summary>
        private static SearchByIdPopupView Search(LobbyFriendsView page, long id)
        {
            page.searchButton.onClick.Invoke();
            var view = Object.FindObjectOfType<SearchByIdPopupView>();
            view.IdInput.text = id.ToString();
            // The end-of-edit event is fired as the input would fire it once typing ends, with the
            // text set just above.
            view.IdInput.onEndEdit.Invoke(view.IdInput.text);
            var heading = view.Heading.text;
            view.SearchButton.onClick.Invoke();
            // The heading is compared with its text before the search; the answer must change it,
            // or the wait fails after 5 seconds.
            Assert.True(Engine.RunUntil(() => view.Heading.text != heading, 5));
            return view;
        }

        /// <summary>The quest popup the lobby shows on entry, and the name setup its tutorial shows a new player.</summary>
        private static void CloseLobbyPopups()
        {
            // Each popup is closed only when it is showing, so this can run in any lobby state.
            if (PopupController<QuestPopupController>.Instance.isVisible)
                Object.FindObjectOfType<QuestPopupView>().closeButton.onClick.Invoke();
            if (PopupController<SetupNameTutorialPopupController>.Instance.isVisible)
                PopupController<SetupNameTutorialPopupController>.Instance.OnAndroidBackButtonClicked();
        }

        private static void BackToLobby()
        {
            LobbyController.Instance.ChangePageFromOutside(PageType.BATTLE);
            CloseLobbyPopups();
            // The message names the popup left open.
            Assert.False(PopupManager.Instance.HasAnyPopupShowing, "left open: " + PopupManager.Instance.activePopup);
        }
    }
}
