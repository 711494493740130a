/*
 * Connects the lobby friends view to the friend, gift, login, room and analytics services.
 * RegisterView stores the view and subscribes handlers to its events, to authentication success
 * and to the gift service's self gift count. It must run before any other method here, because
 * they all use the stored view. The public methods push outside state into the view: the filtered
 * friends list, social and Facebook button states, referral counts and reward amounts.
 */
using UnityEngine;
using EatMe.UI.Lobby;
using BranoVex.Util;
using EatMe.Popup;
using BranoVex.Network;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Share;
using BranoVex.Auth;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Profile;
using EatMe.Scripts.GameData;
using EatMe.Gifting;
using Assets.EatMe.Scripts.PlayingTogether;
using EatMe.Analytics;
using EatMe.Scripts.Util;

namespace EatMe.FriendList {
	public class LobbyFriendsController {
		/// <summary>
		/// The placeholder takes the local player's id when the share text is built.
		/// </summary>
		private const string FRIENDS_SHARE_LINK_FORMAT = "Check out EatMe.io! https://app.adjust.com/YOUR_ADJUST_TRACKER?label={0}";

		private ILobbyFriendsView view;
		/// <summary>
		/// Each call adds handlers to the view, the auth server and the gift service, and this
		/// class removes none of them.
		/// </summary>
		internal void RegisterView(ILobbyFriendsView view) {
			this.view = view;

			// register events
			view.OnOpenFacebookInvite += OnShowFacebookInvite;
			view.OnOpenShareURL += OnShowShareDialog;
			view.OnRefreshFriendsList += Singleton<FriendService>.Instance.RefreshFriendsStatus;
			view.OnRequestConnectToFacebook += MonoSingleton<LoginService>.Instance.ConnectToFacebook;
			view.OnRequestConnectToSocialNetwork += MonoSingleton<LoginService>.Instance.LoginToSocialPlatform;
			// Wraps the single id in a one-element array, because the friend service takes a batch
			// of ids.
			view.NotifyFriendEvent += delegate(long friendId) {
				Singleton<FriendService>.Instance.SendFriendNotification(new long[] { friendId });
			};
			view.CreateFriendsRoomEvent += Singleton<CreateFriendsRoomService>.Instance.Initialztion;
			view.JoinFriendEvent += delegate(long friendId) {
				Singleton<JoinFriendsRoom>.Instance.Initialztion(friendId);
			};
			view.OnRequestProfileData += Singleton<FriendService>.Instance.RequestProfileData;
			view.OnSendingGiftToFriend += Singleton<GiftService>.Instance.SendGift;
			view.OnRequestSendGiftToAllFriendsEvent += OnRequestSendGiftToAllFriends;
			view.OnClaimGift += Singleton<GiftService>.Instance.ClaimGift;

			// After each successful authentication, the social connect button is turned off if the
			// player is already logged in to Facebook.
			Server.INSTANCE.AuthServer.OnAuthSuccess += delegate {
				if (MonoSingleton<LoginService>.Instance.IsLoggedInToFacebook) {
					view.SetSocialConnectButtonState(false);
				}
			};

			Singleton<GiftService>.Instance.OnSelfGiftCountUpdated += OnSelfGiftCountUpdated;
		}

		void OnShowShareDialog ()
		{
			Share.ShareText (string.Format (FRIENDS_SHARE_LINK_FORMAT, GameDataContainer.PlayerData.PlayerId));
			Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent (ClientAnalyticEvent.INVITE_FRIEND_THROUGH_SHARE);
		}

		void OnShowFacebookInvite ()
		{
			MonoSingleton<LoginService>.Instance.SendAppRequestToFbFriends ();
		}

		/// <summary>
		/// This sends to each server-validated friend whose gift cooldown has passed.
		/// </summary>
		void OnRequestSendGiftToAllFriends ()
		{
			// ToList builds a fixed list first, so each send runs against a snapshot of the
			// friends taken at this point.
			var giftFriends = Singleton<FriendService>.Instance.GetFriends ().Where (data => data.ServerValidatedFriend && data.IsSendGiftAvailable).ToList ();
			giftFriends.ForEach (data => Singleton<GiftService>.Instance.SendGift (data.PlayerId));
		}

		void OnSelfGiftCountUpdated (sbyte count)
		{
			view.UpdateGiftCount (count);
		}

		public void ShowFriendsRequestList() {
			MonoSingleton<PopupManager>.Instance.Open<FriendRequestPopupController> ();
			PopupController<FriendRequestPopupController>.Instance.Show ();
		}

		public void UpdateFriendsList(List<FriendData> friendsList) {
			// Friends not yet matched to a server player (PlayerId zero) are dropped before the
			// view sees the list.
			view.SetFriendsList(friendsList.Where(f => f.ServerValidatedFriend).ToList());
		}
		public void OnFbConnectedUpdate(bool connected) {
			// The Facebook button shows only while not connected. When logged in to Facebook, the
			// social button is also turned off.
			view.SetFbConnectButtonState (!connected);
			if (MonoSingleton<LoginService>.Instance.IsLoggedInToFacebook) {
				view.SetSocialConnectButtonState(false);
			}
		}

		public void OnSocialConnected(bool connected){
			// The social button is turned off whether the flag is true or false.
			view.SetSocialConnectButtonState (false);	
		}

		public void SetFriendsReferralCount(int totalCount, int maxCount) {
			view.SetReferralFriendsCount (totalCount, maxCount);
		}

		public void UpdateFBInviteReward( int invite, CurrencyType currency) {
			view.SetFBInviteRewardAmount (invite, currency);
		}

		public void UpdateFBReferralReward(int referral, CurrencyType currency) {
			view.SetFBReferralRewardAmount (referral, currency);
		}
	}
}
