/*
 * Controls the join-room popup. A close click, or the end of loading through CloseWindow, first
 * tells JoinFriendsRoom to leave and then hides the popup, because handlers run in subscription
 * order.
 */
using BranoVex.Util;

namespace Assets.EatMe.Scripts.PlayingTogether
{
    public class JoinFriendsRoomPopupController : PopupViewController<JoinFriendsRoomPopupController, JoinFriendsRoomView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnCloseButtonClicked += () => { Singleton<JoinFriendsRoom>.Instance.LeaveFriendsGameRoom(); };
            View.OnCloseButtonClicked += Hide;
            Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += CloseWindow;
        }

        public void ChangeTitle(string hostName)
        {
            View.ChangeTitle(hostName);
        }

        public void CloseWindow()
        {
            View.CloseButtonClicked();
        }
    }
}
