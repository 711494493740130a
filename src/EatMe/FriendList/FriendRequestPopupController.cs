/*
 * Drives the friend request popup. It sends each accept or reject to FriendService, drops that
 * request from its local list, and hides the popup once none remain. Profile requests go to
 * ProfileService and the close button hides the popup.
 */
using Calleza.Packets;
using UnityEngine;
using System.Linq;
using EatMe.Scripts.Util;
using SmartLocalization;
using BranoVex.Util;
using EatMe.Profile;
using System.Collections.Generic;

namespace EatMe.FriendList
{
	public class FriendRequestPopupController : PopupViewController<FriendRequestPopupController, FriendRequestsPopupView>
	{
		List<FriendDataBasePD> requestList = new List<FriendDataBasePD>();
		protected override void Awake()
		{
			base.Awake();
			View.OnAcceptRequest += (long inviterId) => OnRequestResponse(inviterId, true);
			View.OnRejectRequest += (long inviterId) => OnRequestResponse(inviterId, false);
			View.OnProfilePopupRequest += (long id) =>  Singleton<ProfileService>.Instance.RequestProfilePopupInfo(id);
			View.OnCloseButtonClicked += () => Hide();
		}

		void OnRequestResponse(long inviterId, bool accepted)
		{
			Singleton<FriendService>.Instance.SendFriendInvitationResponse(inviterId, accepted);
			// RemoveAll drops every entry with this id, so duplicates of one inviter are cleared
			// by a single answer.
			requestList.RemoveAll(item => item.Id == inviterId);

			if(requestList.Count == 0)
				Hide();
		}

		public void Show(FriendDataBasePD[] requests)
		{
			// An empty array neither shows the popup nor replaces the current list.
			if(requests.Length > 0){
				requestList = requests.ToList();
				View.UpdateFriendRequestList(requests);
				QueueShow();
			}
		}
	}
}
