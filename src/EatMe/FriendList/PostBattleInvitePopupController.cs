/*
 * Shows a post-battle popup for one potential friend. Show stores the data, fills the view and
 * queues the popup. The invite button hides the popup and sends a friend invitation to the stored
 * friend's id.
 */
using UnityEngine;
using BranoVex.Util;

namespace EatMe.FriendList {
	public class PostBattleInvitePopupController : PopupViewController<PostBattleInvitePopupController, PostBattleInvitePopupView> {
		IPotentialFriendData friendData;
		protected override void Awake() {
			base.Awake();

			View.OnInviteFriend += () => {
				Hide();
				Singleton<FriendService>.Instance.SendFriendInvitation(friendData.Id);
			};

			View.OnRequestCloseEvent += () => {
				Hide();
			};
		}

		public void Show(IPotentialFriendData friendData) {
			this.friendData = friendData;
			View.SetData(friendData);
			QueueShow();
		}
	}
}
