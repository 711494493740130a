/*
 * Opens and shows the friends-room popup, then tells the server this player now hosts a
 * play-with-friends room by sending a HOST state with the local player id. Starting sends the
 * start-game packet, returns the state to NONE with hostId -1, asks the lobby to start play and
 * hides the popup. Closing only sends that NONE state.
 */
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Lobby_2_0;
using EatMe.Popup;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Packets;
using Calleza.Enums;
using Debug = BranoVex.Util.Debug;

namespace Assets.EatMe.Scripts.PlayingTogether
{
    public class CreateFriendsRoomService : Singleton<CreateFriendsRoomService>
    {

        public string  NumberFriendsInRoom ;

        public void Initialztion ()
        {
            MonoSingleton<PopupManager>.Instance.Open<CreateFriendsRoomPopupController> ();
            PopupController<CreateFriendsRoomPopupController>.Instance.Show ();
            CreateGameRoom ();
        }

        public void StartFriendsGameRoom()
        {      
             Server.INSTANCE.SendPacket(new CM_PWF_START_GAME());
             Server.INSTANCE.SendPacket( new CM_PWF_SET_STATE { state = PWF_STATE.NONE, hostId = -1 });
             Singleton<LobbyController>.Instance.RequestPlayGame(true, true);
            PopupController<CreateFriendsRoomPopupController>.Instance.Hide ();
        }

        public void CloseFriendsGameRoom()
        {
            Server.INSTANCE.SendPacket(new CM_PWF_SET_STATE { state = PWF_STATE.NONE, hostId = -1 });       
        }

        private void CreateGameRoom ()
        {
          // hostId is the local player's own id, which marks this player as the room's host.
          CM_PWF_SET_STATE state = new CM_PWF_SET_STATE()
          {
            state = PWF_STATE.HOST,
            hostId = GameDataContainer.PlayerData.PlayerId,
          };

          Server.INSTANCE.SendPacket ( state );

        }
    }
}
