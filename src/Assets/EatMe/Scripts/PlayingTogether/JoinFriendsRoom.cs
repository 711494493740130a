/*
 * Tracks which friend's room this client has joined and reports that state to the server. Joining
 * sends CM_PWF_SET_STATE with PEER and the friend's id, while leaving or a closed room sends NONE
 * with host -1. HostId mirrors the last state sent.
 */
using System.Linq;
using EatMe.FriendList;
using EatMe.Popup;
using EatMe.Scripts.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using BranoVex.Network;

namespace Assets.EatMe.Scripts.PlayingTogether
{
    public class JoinFriendsRoom : Singleton<JoinFriendsRoom>
    {
        /// <summary>
        /// Holds -1 while not in a room; it is set to the friend's id on join and reset to -1 by
        /// both the leave path and the closed path.
        /// </summary>
        public long HostId = -1;
        public void Initialztion(long friendId)
        {
            // The popup is opened and shown before joining because JoinedToFriendsGameRoom sets
            // its title through the popup controller instance.
            MonoSingleton<PopupManager>.Instance.Open<JoinFriendsRoomPopupController>();
            PopupController<JoinFriendsRoomPopupController>.Instance.Show();
            JoinedToFriendsGameRoom(friendId);
        }

        public void JoinedToFriendsGameRoom(long friendId)
        {
            HostId = friendId;
            var friendData = Singleton<FriendService>.Instance.GetFriends().FirstOrDefault(friendData1 =>  friendData1.PlayerId == friendId);
            PopupController<JoinFriendsRoomPopupController>.Instance.ChangeTitle(friendData.Name);

            var cm_PWF_SET_STATE = new CM_PWF_SET_STATE {state = PWF_STATE.PEER, hostId = friendId};
            
            Server.INSTANCE.SendPacket(cm_PWF_SET_STATE);

        }

        public void LeaveFriendsGameRoom()
        {
            HostId = -1;
            var cm_PWF_SET_STATE = new CM_PWF_SET_STATE {state = PWF_STATE.NONE, hostId = (long)-1};
            Server.INSTANCE.SendPacket(cm_PWF_SET_STATE);
        }

        public void FriendsGameRoomClosed()
        {
            HostId = -1;
            PopupController<JoinFriendsRoomPopupController>.Instance.Hide();
            var cm_PWF_SET_STATE = new CM_PWF_SET_STATE {state = PWF_STATE.NONE, hostId = (long)-1};
            Server.INSTANCE.SendPacket(cm_PWF_SET_STATE);
        }
        
    }
}
