// Part of the stand-in for the game's servers: friends. Requests by id are held until the invited
// answers (accepted: linked both ways); friends hear each other's logins, logouts and new links;
// social network friends are looked up by their ids; a gift a day per friend waits in the
// receiver's box (up to the settings' size) until claimed as a gift bowl; Facebook invites pay
// coins; a friends room holds a host and the friends that joined it, and the host's start sends
// them all into its match.
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>Friend requests waiting for an answer: the invited account to its inviters, oldest first.</summary>
        private readonly Dictionary<long, List<long>> friendRequests = new Dictionary<long, List<long>>();
        /// <summary>The day each giver last gave each receiver a gift, by (giver, receiver).</summary>
        private readonly Dictionary<Tuple<long, long>, DateTime> giftDays = new Dictionary<Tuple<long, long>, DateTime>();
        /// <summary>Gifts waiting in each account's box.</summary>
        private readonly Dictionary<long, int> giftBoxes = new Dictionary<long, int>();
        /// <summary>The Facebook ids each account was paid for inviting.</summary>
        private readonly Dictionary<long, HashSet<string>> fbInvited = new Dictionary<long, HashSet<string>>();
        /// <summary>The room each account is in, as its host's id (a host's own); absent when in none.</summary>
        private readonly Dictionary<long, long> rooms = new Dictionary<long, long>();

        /// <summary>After the lobby data: the requests waiting for the player and its gift box; its online friends hear it came.</summary>
        [OnAuthed]
        private void SendFriendsOnLogin(Connection connection)
        {
            var account = connection.Account;
            connection.Send(new SM_FRIEND_PENDING_REQUESTS { pendingRequests = RequestsTo(account.Id).Select(id => BaseData(Accounts.Get(id))).ToArray() });
            connection.Send(new SM_SELF_GIFT_COUNT { count = (sbyte)GiftBox(account.Id) });
            foreach (var id in account.Friends)
            {
                SendTo(id, new SM_FRIEND_LOGGED_IN { friendId = account.Id });
            }
        }

        /// <summary>A player gone leaves its room (a host closes it); its online friends hear it left.</summary>
        [OnClosed]
        private void FriendsConnectionClosed(Connection connection)
        {
            var account = connection.Account;
            SetRoom(account, PWF_STATE.NONE, -1);
            foreach (var id in account.Friends)
            {
                SendTo(id, new SM_FRIEND_LOGGED_OUT { friendId = account.Id });
            }
        }

        /// <summary>The accounts behind the given social network ids, each with the id it was asked by and its status.</summary>
        [PacketHandler]
        private void OnPlayersStatus(Connection connection, CM_PLAYERS_STATUS_EX packet)
        {
            Func<string[], string, string> asked = (ids, id) => id != null && ids.Contains(id) ? id : string.Empty;
            var statuses = Accounts.All.Where(a => a != connection.Account)
                .Select(a => new PlayerStatusPD
                {
                    facebookId = asked(packet.facebookUserIds, a.FacebookId),
                    googlePlayId = asked(packet.googlePlayUserIds, a.GooglePlayId),
                    gameCenterId = asked(packet.gameCenterUserIds, a.GameCenterId),
                    playerId = a.Id,
                    online = IsOnline(a.Id),
                    stats = Stats(a),
                })
                .Where(s => s.facebookId.Length + s.googlePlayId.Length + s.gameCenterId.Length > 0);
            connection.Send(new SM_PLAYERS_STATUS { statuses = statuses.ToArray() });
        }

        /// <summary>
        /// A request to another account that is not a friend yet is held once until answered, and
        /// shown at once when the invited is online.
        /// </summary>
        [PacketHandler]
        private void OnSendFriendInvitation(Connection connection, CM_SEND_FRIEND_INVITATION packet)
        {
            var me = connection.Account;
            var invited = Accounts.Get(packet.invitedId);
            if (invited == null || invited == me || me.Friends.Contains(invited.Id) || HasFriendRequest(invited.Id, me.Id))
            {
                Log.Info(connection + ": friend request to " + packet.invitedId + " refused");
                return;
            }
            RequestsTo(invited.Id).Add(me.Id);
            SendTo(invited.Id, new SM_FRIEND_INVITATION { inviterData = BaseData(me) });
        }

        /// <summary>An answer ends the request; an accepted one links both and tells each of the other.</summary>
        [PacketHandler]
        private void OnFriendInvitationResponse(Connection connection, CM_FRIEND_INVITATION_RESPONSE packet)
        {
            var me = connection.Account;
            var inviter = Accounts.Get(packet.inviterId);
            if (!RequestsTo(me.Id).Remove(packet.inviterId) || inviter == null)
            {
                Log.Info(connection + ": no friend request from " + packet.inviterId);
                return;
            }
            if (packet.accept)
            {
                me.Friends.Add(inviter.Id);
                inviter.Friends.Add(me.Id);
                connection.Send(new SM_NEW_FRIEND_DATA { friendData = FriendOf(me, inviter) });
                SendTo(inviter.Id, new SM_NEW_FRIEND_DATA { friendData = FriendOf(inviter, me) });
            }
        }

        /// <summary>
        /// One gift a day to each friend (INVALID otherwise), into a box that is not full (ERROR
        /// otherwise). The receiver hears its box's count; the giver's karma rises and it sees when
        /// it may give again.
        /// </summary>
        [PacketHandler]
        private void OnGiveGift(Connection connection, CM_GIVE_GIFT packet)
        {
            var me = connection.Account;
            var friend = Accounts.Get(packet.playerId);
            var result = GiftResult.SUCCESS;
            if (friend == null || !me.Friends.Contains(friend.Id) || GaveToday(me.Id, friend.Id))
            {
                result = GiftResult.INVALID;
            }
            else if (GiftBox(friend.Id) >= Data.settings.giftInboxSize)
            {
                result = GiftResult.ERROR;
            }
            else
            {
                giftDays[Tuple.Create(me.Id, friend.Id)] = DateTime.Today;
                me.Karma += Data.rewards.karmaPerGift;
                giftBoxes[friend.Id] = GiftBox(friend.Id) + 1;
                SendTo(friend.Id, new SM_SELF_GIFT_COUNT { count = (sbyte)giftBoxes[friend.Id] });
                connection.Send(new SM_NEW_FRIEND_DATA { friendData = FriendOf(me, friend) });
            }
            connection.Send(new SM_GIVE_GIFT_RESPONSE { playerId = packet.playerId, result = result });
        }

        /// <summary>Every gift in the box is opened as the game data's gift bowl and credited; ERROR when the box is empty.</summary>
        [PacketHandler]
        private void OnClaimGift(Connection connection, CM_CLAIM_GIFT_ITEM packet)
        {
            var count = GiftBox(connection.Account.Id);
            var bowl = Data.bowlTemplates.First(t => t.rarity == FishBowlRarity.GIFT);
            giftBoxes.Remove(connection.Account.Id);
            var rewards = Enumerable.Range(0, count).Select(i => new GiftReward { rewards = OpenBowl(connection, bowl) }).ToArray();
            connection.Send(new SM_SELF_GIFT_COUNT { count = 0 });
            connection.Send(new SM_CLAIM_GIFT_RESPONSE { result = count > 0 ? GiftResult.SUCCESS : GiftResult.ERROR, rewards = rewards });
        }

        /// <summary>Each Facebook id invited for the first time, up to the settings' limit, pays the invite reward: coins, or shells when it pays no coins.</summary>
        [PacketHandler]
        private void OnFbInvites(Connection connection, CM_FB_INVITES_REQUEST packet)
        {
            var account = connection.Account;
            var settings = Data.settings;
            HashSet<string> invited;
            if (!fbInvited.TryGetValue(account.Id, out invited))
            {
                fbInvited[account.Id] = invited = new HashSet<string>();
            }
            var paid = 0;
            foreach (var id in packet.invitedFbFriendIds.Where(id => !string.IsNullOrEmpty(id)))
            {
                if (invited.Count < settings.fbFriendsLimit && invited.Add(id))
                {
                    paid++;
                }
            }
            var chips = paid * settings.fbFriendInviteChipReward;
            if (chips > 0)
            {
                account.Coins += chips;
                connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
            }
            else if (paid > 0)
            {
                account.PremiumCurrency += paid * settings.fbFriendInvitePremiumReward;
                connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
            }
            connection.Send(new SM_FB_INVITE_RESPONSE { chipsReward = chips });
        }

        /// <summary>
        /// HOST opens a room hosted by the player, PEER joins a friend's open room, NONE leaves the
        /// room. A join to a room that is not open is answered as that host being in none.
        /// </summary>
        [PacketHandler]
        private void OnPwfSetState(Connection connection, CM_PWF_SET_STATE packet)
        {
            var me = connection.Account;
            long host;
            if (packet.state == PWF_STATE.PEER && !(me.Friends.Contains(packet.hostId) && rooms.TryGetValue(packet.hostId, out host) && host == packet.hostId))
            {
                connection.Send(new SM_PWF_STATE_UPDATE { playerId = packet.hostId, state = PWF_STATE.NONE, friendId = -1 });
                return;
            }
            SetRoom(me, packet.state, packet.state == PWF_STATE.HOST ? me.Id : packet.hostId);
        }

        /// <summary>The host's start: each friend in its room is told to join the host's match, which the host plays next.</summary>
        [PacketHandler]
        private void OnPwfStartGame(Connection connection, CM_PWF_START_GAME packet)
        {
            var me = connection.Account;
            foreach (var peer in rooms.Where(r => r.Value == me.Id && r.Key != me.Id).Select(r => r.Key).ToList())
            {
                SendTo(peer, new SM_PWF_START_GAME { playerId = me.Id, sameServer = true, region = EMAwsRegion.UNDEFINED });
            }
        }

        /// <summary>
        /// Puts the account in a room (hostId: the host) or in none; its online friends hear it,
        /// with -1 as the host of none. A host leaving closes its room: its peers leave it too.
        /// </summary>
        private void SetRoom(Account account, PWF_STATE state, long hostId)
        {
            if (state == PWF_STATE.NONE)
            {
                if (!rooms.Remove(account.Id))
                {
                    return;
                }
                hostId = -1;
            }
            else
            {
                rooms[account.Id] = hostId;
            }
            foreach (var id in account.Friends)
            {
                SendTo(id, new SM_PWF_STATE_UPDATE { playerId = account.Id, state = state, friendId = hostId });
            }
            if (state == PWF_STATE.NONE)
            {
                foreach (var peer in rooms.Where(r => r.Value == account.Id).Select(r => Accounts.Get(r.Key)).ToList())
                {
                    SetRoom(peer, PWF_STATE.NONE, -1);
                }
            }
        }

        /// <summary>A friend as the viewer sees it: its status, game time left, room and when the viewer may give it a gift again.</summary>
        public FriendPD FriendOf(Account viewer, Account friend)
        {
            var data = FriendData(friend);
            var world = WorldOf(friend.Id);
            if (world != null && !world.Ended)
            {
                data.gameEndSecLeft = (short)((world.EndFrame - world.Frame) * world.Info.FrameDuration / 1000);
            }
            if (GaveToday(viewer.Id, friend.Id))
            {
                data.mayGiveGiftTimestampSec = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            }
            long host;
            if (rooms.TryGetValue(friend.Id, out host))
            {
                data.pwfState = host == friend.Id ? PWF_STATE.HOST : PWF_STATE.PEER;
                data.pwfHostId = host;
            }
            return data;
        }

        private FriendDataBasePD BaseData(Account account)
        {
            return new FriendDataBasePD { id = account.Id, facebookId = account.FacebookId ?? string.Empty, displayName = account.Name, online = IsOnline(account.Id) };
        }

        public bool HasFriendRequest(long invitedId, long inviterId)
        {
            return RequestsTo(invitedId).Contains(inviterId);
        }

        /// <summary>The inviters waiting for the account's answer.</summary>
        private List<long> RequestsTo(long accountId)
        {
            List<long> inviters;
            if (!friendRequests.TryGetValue(accountId, out inviters))
            {
                friendRequests[accountId] = inviters = new List<long>();
            }
            return inviters;
        }

        private int GiftBox(long accountId)
        {
            int count;
            return giftBoxes.TryGetValue(accountId, out count) ? count : 0;
        }

        private bool GaveToday(long giverId, long receiverId)
        {
            DateTime day;
            return giftDays.TryGetValue(Tuple.Create(giverId, receiverId), out day) && day == DateTime.Today;
        }
    }
}
