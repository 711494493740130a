/*
 * Translates between the lobby's page navigation, which uses PageType, and the bottom bar, which
 * uses LobbyBottomButtonState. It casts directly between the two enums, so their numeric values
 * must match. Bar state changes are passed on as OnClickedEvent. Outside page requests are routed
 * through the bar's tap methods. SetBottomBarState drives both the bar position and the visible
 * label.
 */
using System;
using EatMe.UI.Lobby_2_0;
using Calleza.Enums;
using UnityEngine.UI;
using UnityEngine;

public class LobbyBottomButtonGroupController : MonoBehaviour
{
    public event Action<PageType> OnClickedEvent;

    public ControllerLobbyBottomBar bottomBarAnimation;

    // TEXT
    public Text ShopText;
    public Text Tournament;
    public Text BattleText;
    public Text FriendText;
    public Text LeaderboardText;

    private void Awake()
    {
        bottomBarAnimation.OnStateChangedEvent += OnClickedButton;

        ShopText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Shop");
        Tournament.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Tournament");
        BattleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Battle");
        FriendText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Friends");
        LeaderboardText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Leaderboard");
    }

    private void OnClickedButton(EatMe.Lobby.LobbyBottomButtonState state)
    {
        if (OnClickedEvent != null)
        {
            // The direct cast assumes each button state has the same numeric value as its
            // PageType.
            OnClickedEvent((PageType)state);
        }
    }

    public void ChangePageFromOutside(PageType state)
    {
        // Routing through the tap methods runs the same ChangeState side effects, and the
        // resulting state event comes back out as OnClickedEvent. Page types not listed here are
        // ignored.
        switch (state)
        {
            case PageType.NONE:
                bottomBarAnimation.Hide();
                break;
            case PageType.FISHES:
                bottomBarAnimation.OnFishesTapped();
                break;
            case PageType.FRIENDS:
                bottomBarAnimation.OnFriendsTapped();
                break;
            case PageType.SHOP:
                bottomBarAnimation.OnShopTapped();
                break;
            case PageType.BATTLE:
                bottomBarAnimation.OnStartPlayTapped();
                break;
            case PageType.LEADERBOARD:
                bottomBarAnimation.OnTrophyTapped();
                break;
            case PageType.TOURNAMENT:
                bottomBarAnimation.OnTournamentTapped();
                break;
        }
    }

    public void SetBottomBarState(PageType state)
    {

        // FISHES is sent as state 0, which slides the bar down to y -200. Every other page is cast
        // straight across.
        bottomBarAnimation.SetBottomBarState(state == PageType.FISHES ? 0 : (EatMe.Lobby.LobbyBottomButtonState)state);
        // Only the active page's label stays visible; NONE and FISHES hide all five labels.
        ShopText.gameObject.SetActive(state == PageType.SHOP);
        Tournament.gameObject.SetActive(state == PageType.TOURNAMENT);
        BattleText.gameObject.SetActive(state == PageType.BATTLE);
        FriendText.gameObject.SetActive(state == PageType.FRIENDS);
        LeaderboardText.gameObject.SetActive(state == PageType.LEADERBOARD);
    }
}
