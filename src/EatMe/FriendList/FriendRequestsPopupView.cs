/*
 * Lists friend requests as a grid of FriendRequestObject rows. It relays each row's accept, reject
 * and profile events, plus the close button, through its own events, so a controller subscribes
 * once on the view instead of on every row.
 */
using System;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Character;
using EatMe.Scripts.Util;
using SmartLocalization;
using BranoVex.Util;
using Calleza.Packets;

namespace EatMe.FriendList 
{
	public class FriendRequestsPopupView : GridView<FriendRequestObject, FriendDataBasePD>, IView
	{
		public Button closeBtn;

		public event Action OnCloseButtonClicked;
		public event Action<long> OnAcceptRequest;
		public event Action<long> OnRejectRequest;
		public event Action<long> OnProfilePopupRequest;

		protected override void Awake()
		{
			base.Awake();
			closeBtn.onClick.AddListener(OnRequestClose);
		}

		/// <summary>
		/// Each row's three events are wired to the relay methods below, which forward the player
		/// id unchanged.
		/// </summary>
		protected override void RegisterEvents(FriendRequestObject item) {
			item.OnAcceptFriendRequest += AcceptFriend;
			item.OnRejectFriendRequest += RejectFriend;
			item.OnRequestProfilePopup += RequestProfilePopup;
		}

		protected override void UpdateItem (FriendRequestObject item, FriendDataBasePD data)
		{
			item.SetData(data);
		}

		/// <summary>
		/// The grid fills one row per request through UpdateItem, which calls SetData and so resets
		/// that row's buttons.
		/// </summary>
		public void UpdateFriendRequestList(FriendDataBasePD[] requestList)
		{
			UpdateGrid(requestList);
		}

		internal void AcceptFriend(long id){
			if(OnAcceptRequest != null)
				OnAcceptRequest(id);
		}

		internal void RejectFriend(long id){
			if(OnRejectRequest != null)
				OnRejectRequest(id);
		}

		internal void RequestProfilePopup(long id){
			if(OnProfilePopupRequest != null)
				OnProfilePopupRequest(id);
		}

		internal void OnRequestClose(){
			if(OnCloseButtonClicked != null)
				OnCloseButtonClicked();
		}
	}
}
