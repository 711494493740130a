/*
 * Wires the popup's start and close buttons to the singleton friends-room service, hides the popup
 * after either one, and shows or hides the room details along with the popup.
 */
using BranoVex.Util;

namespace Assets.EatMe.Scripts.PlayingTogether {
    public class CreateFriendsRoomPopupController : PopupViewController<CreateFriendsRoomPopupController, CreateFriendsRoomView> {
        public CreateFriendsRoomPopupController() { }
        protected override void Awake() {
            base.Awake();

            // Added ahead of Hide, so the room is started before the popup closes.
            View.OnStartButtonClicked += () => Singleton<CreateFriendsRoomService>.Instance.StartFriendsGameRoom();
            View.OnStartButtonClicked += Hide;

            // Closing the popup also closes the friends room on the service.
            View.OnCloseButtonClicked += () => Singleton<CreateFriendsRoomService>.Instance.CloseFriendsGameRoom();
            View.OnCloseButtonClicked += Hide;
        }

        public override void Show() {
            base.Show();
            View.ShowRoomDetails();
        }

        override public void Hide() {
            base.Hide();
            View.HideRoomDetails();
        }
    }
}
