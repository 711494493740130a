/*
 * Shows the lobby friend list as a grid and relays each row's button requests outward.
 * UpdateFriendList hands the array to the base grid's UpdateGrid. Each row view is wired in
 * RegisterEvents and filled in UpdateItem. Its four requests come back out through this view's own
 * events, each carrying the friend's player id.
 */
using System;
using Assets.EatMe.Scripts.FriendList;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Lobby {
    public class LobbyFriendsGridView : GridView<FriendDataView, FriendData> {
        public event Action<long> OnNotifyEvent;
        public event Action<long> OnJoinEvent;
        public event Action<long> OnRequestProfileEvent;
        public event Action<long> OnRequestSendGiftEvent;
        public void UpdateFriendList(FriendData[] datas)
        {
            UpdateGrid(datas);
        }

        /// <summary>
        /// Subscribes each row view's four request events to the relays below, so a row's button
        /// reaches whoever listens on this grid.
        /// </summary>
        protected override void RegisterEvents(FriendDataView item)
        {
            item.OnNotifyEvent += OnRequestNotify;
            item.OnJoinEvent += OnRequestJoin;
            item.OnRequestProfileEvent += OnRequestProfile;
            item.OnReuqestSendGiftEvent += OnRequestSendGift;
        }

        protected override void UpdateItem(FriendDataView item, FriendData data)
        {
            item.SetDataOnStrip(data);
        }

        /// <summary>
        /// Each relay checks for listeners first, so a row request made before anything subscribes
        /// is dropped instead of throwing.
        /// </summary>
        void OnRequestNotify(long playerId)
        {
            if (OnNotifyEvent != null) OnNotifyEvent(playerId);
        }

        void OnRequestJoin(long playerId)
        {
            if (OnJoinEvent != null) OnJoinEvent(playerId);
        }

        void OnRequestProfile(long playerId)
        {
            if (OnRequestProfileEvent != null) OnRequestProfileEvent(playerId);
        }

        void OnRequestSendGift(long playerId)
        {
            if (OnRequestSendGiftEvent != null) OnRequestSendGiftEvent(playerId);
        }
    }
}
