/*
 * Runs the search-by-id popup. Text from the view is parsed as a 64-bit id and sent to the profile
 * service. On success the public info is stored and the found state is shown. A failed parse or an
 * unknown id shows the invalid-id state instead. Invite sends a friend invitation to the last
 * found player's id.
 */
using UnityEngine;
using BranoVex.Util;
using System;
using Calleza.Packets;
using EatMe.Popup;
using EatMe.Profile;

namespace EatMe.FriendList {
	public class SearchByIdPopupController : PopupViewController<SearchByIdPopupController, SearchByIdPopupView> {
		private EMPublicPlayerInfoPD publicPlayerInfo;
		protected override void Awake() {
			base.Awake();
			View.OnInviteFriend += () => {
				Singleton<FriendService>.Instance.SendFriendInvitation(publicPlayerInfo.uniqueId);
			};

			View.OnCloseRequest += () => {
				Hide();
			};
			View.OnSearchButtonClicked += TrySearchForPlayer;
		}

		private void TrySearchForPlayer(string playerIdStr) {
			long id;
			// Non-numeric or out-of-range text, such as "abc", never reaches the profile service.
			if (Int64.TryParse (playerIdStr, out id)) {
				Singleton<ProfileService>.Instance.RequestProfileInfo (id, OnReceivedProfileInfo, OnRecieveProfileNotExistInfo);
			} else {
				View.SetDataForInvalidId ();
			}

		}

		public override void Show()
		{
			// Resets the view to its search state before base.Show, so an earlier result is not
			// shown again.
			View.SetUpSearchFriend ();
			base.Show();
		}

		void OnReceivedProfileInfo (SM_PROFILE_RESPONSE profileData) {
			publicPlayerInfo = profileData.publicInfo;
			View.SetDataForFriendFound (publicPlayerInfo);
		}

		void OnRecieveProfileNotExistInfo(long id) {
			View.SetDataForInvalidId ();
		}
	}
}
