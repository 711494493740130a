/*
 * Friends tab of the lobby. On Awake it finds the ILobbyFriendsView on its own object and
 * registers it with FriendService. Showing the page refreshes the friend list and opens the friend
 * request popup with FriendService's pending requests.
 */
using EatMe.FriendList;
using EatMe.UI;
using EatMe.UI.Lobby;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;

public class LobbyFriendsPageController : LobbyPage, ILobbyPageController {
    private ILobbyFriendsView view;

    public Transform ViewTransform {
        get { return transform; }
    }
    public PageType pageType {
        get { return PageType.FRIENDS; }
    }

    /// <summary>
    /// Hiding only fades the page through the base class; nothing is refreshed.
    /// </summary>
    public override void ShowPage(bool flag) {
        base.ShowPage(flag);
        if (flag) {
            view.ShowFriendList();
            PopupController<FriendRequestPopupController>.Instance.Show(Singleton<FriendService>.Instance.FriendRequests);
        }
    }

    /// <summary>
    /// base.Awake runs first so the CanvasGroup is set before any ShowPage call.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        view = GetComponent<ILobbyFriendsView>();
        Singleton<FriendService>.Instance.RegisterLobbyView(view);
    }

}
