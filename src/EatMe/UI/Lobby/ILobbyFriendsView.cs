/*
 * Lobby friends panel contract. It raises events for social connection, refreshing, invites,
 * sharing, gifts, rooms and per-friend actions. A presenter fills it with the friend list,
 * referral counts, reward amounts and button states.
 */
using System;
using System.Collections.Generic;
using Calleza.Packets;

namespace EatMe.UI.Lobby
{
    public interface ILobbyFriendsView
    {
        /// <summary>
        /// Unlike the other events, OnRequestConnectToFacebook passes a bool.
        /// </summary>
        event Action<bool> OnRequestConnectToFacebook;
        event Action OnRequestConnectToSocialNetwork;
        event Action OnRefreshFriendsList;
        event Action OnOpenFacebookInvite;
        event Action OnOpenShareURL;
        event Action OnClaimGift;
        event Action CreateFriendsRoomEvent;
        event Action<long> JoinFriendEvent;
        event Action<long> NotifyFriendEvent;
        event Action<long> OnRequestProfileData;
        event Action<long> OnSendingGiftToFriend;
        event Action OnRequestSendGiftToAllFriendsEvent;

        void SetReferralFriendsCount(int totalInvites, int maxIvites);
        void SetFriendsList(List<FriendData> friendsList);
        void SetFbConnectButtonState(bool enabled);
        void SetSocialConnectButtonState(bool enabled);
        /// <summary>
        /// Invite and referral rewards each pair an amount with its CurrencyType.
        /// </summary>
        void SetFBInviteRewardAmount(int invite, CurrencyType currency);
        void SetFBReferralRewardAmount(int referral, CurrencyType currency);
        void ShowFriendList();
        void UpdateGiftCount(int count);
    }
}
