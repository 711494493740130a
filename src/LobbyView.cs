/*
 * Builds the lobby screen in Awake by instantiating every prefab under the lobby resource folder
 * as a child. It then finds the page, bottom-bar and top-bar controllers among them, fixes their
 * drawing order and wires their events. Page changes flow through ChangePage, which keeps pages,
 * top bar and bottom bar in step. Game invites from the friend service show a notification whose
 * accept and decline buttons report back here. ShowLobby hides or shows the whole screen through
 * an added CanvasGroup.
 */
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;
using EatMe.Scripts.Util;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class LobbyView : MonoBehaviour, IView
{
    protected List<GameObject> prefabs;

    protected LobbyPagesController pagesController;
    protected LobbyBottomButtonGroupController bottomBtnsController;
    protected LobbyTopBarController topBarController;

    protected GameObject LobbyBgEffect;

    private TopBarInviteNotificationView inviteNotificationView;

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        // The background effect is instantiated without a parent rather than as a child, so
        // ShowLobby has to toggle it separately.
        GameObject prefab = Resources.Load<GameObject>("Util/LobbyBG");
        LobbyBgEffect = Instantiate(prefab);

        // Added at runtime so ShowLobby can hide the whole hierarchy and block its input at once.
        canvasGroup = gameObject.AddComponent<CanvasGroup>();

        prefabs = Resources.LoadAll<GameObject>("Views/Lobby2.0/").ToList<GameObject>();

        foreach (var p in prefabs)
        {
            // The notification prefab is found by name and moved last among the children, so it
            // draws above the other lobby views; its component is kept for the invite handlers.
            if (p.name == "TopBarNotification")
            {
                GameObject instantiatedView = GameObjectUtil.InstantiatePrefabInChildren(gameObject, p);
                instantiatedView.transform.SetAsLastSibling();

                inviteNotificationView = instantiatedView.GetComponent<TopBarInviteNotificationView>();
            }
            else
            {
                GameObjectUtil.InstantiatePrefabInChildren(gameObject, p);
            }
        }

        // Without the notification, the invite buttons are not wired and the friend-service invite
        // event is not subscribed.
        if (inviteNotificationView != null)
        {
            inviteNotificationView.OnAccept += OnAcceptGameInvite;
            inviteNotificationView.OnDecline += OnDeclineGameInvite;

            // The handler is unsubscribed in OnDestroy, so the friend service drops its reference
            // to this view when it is destroyed.
            Singleton<EatMe.FriendList.FriendService>.Instance.OnReceivedGameRequest += ShowGameInvite;
        }
        else
        {
            Debug.LogError("TopBarNotification doesn't exist.");
        }

        // The controllers are looked up among the children just instantiated, so this must follow
        // the prefab loop. Each sibling move shifts the others, so the final order depends on the
        // top bar's SetAsFirstSibling coming last.
        pagesController = GetComponentInChildren<LobbyPagesController>();
        pagesController.transform.SetSiblingIndex(1);
        pagesController.OnPlayButtonClickedEvent += OnPlayButtonClicked;
        pagesController.OnFishButtonClickedEvent += OnFishButtonClicked;

        bottomBtnsController = GetComponentInChildren<LobbyBottomButtonGroupController>();
        bottomBtnsController.transform.SetSiblingIndex(2);
        bottomBtnsController.OnClickedEvent += ChangePage;

        topBarController = GetComponentInChildren<LobbyTopBarController>();
        topBarController.OnCoinClickedEvent += OnTopbarCoinClicked;
        topBarController.OnDiamondClickedEvent += OnTopbarDiamondClicked;
    
        topBarController.OnPlayerNameClickedEvent += OnRequestPlayerProfile;

        //Lobby v2.0
        topBarController.transform.SetAsFirstSibling();
        // The settings button opens the shared settings popup through its singleton instance.
        topBarController.OnSettingClickedEvent += PopupController<ControllerPopupSettings>.Instance.ShowSettings;
    }

    private void Start()
    {
        // Start opens the battle page once all Awake wiring is in place.
        ChangePage(PageType.BATTLE);
    }

    private void OnDestroy()
    {
        // Unsubscribed even when Awake did not subscribe because the notification was missing;
        // removing a handler that is not attached does nothing in C#.
        Singleton<EatMe.FriendList.FriendService>.Instance.OnReceivedGameRequest -= ShowGameInvite;
    }

    void OnFishButtonClicked()
    {
        ChangePageFromOutside(PageType.FISHES);
    }

    void OnTopbarCoinClicked()
    {
        // Routed through the lobby controller rather than this view's ChangePage. The shop is then
        // focused on coin products, and the purchase source is set so a following purchase is
        // attributed to the top-bar coin button.
        Singleton<EatMe.UI.Lobby_2_0.LobbyController>.Instance.ChangePageFromOutside(PageType.SHOP);
        Singleton<EatMe.Shop.ShopService>.Instance.SetShopListFocusTo(ProductType.CHIPS);
        EatMe.Scripts.Util.MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.TOP_BAR_COINS);
    }

    void OnTopbarDiamondClicked()
    {
        Singleton<EatMe.UI.Lobby_2_0.LobbyController>.Instance.ChangePageFromOutside(PageType.SHOP); 
        Singleton<EatMe.Shop.ShopService>.Instance.SetShopListFocusTo(ProductType.PREMIUM_CURRENCY);
        EatMe.Scripts.Util.MonoSingleton<ServiceIAP>.Instance.SetPurchaseSource(AcquireItemSource.TOP_BAR_SHELLS);
    }

    void OnRequestPlayerProfile()
    {
        Singleton<EatMe.Profile.ProfileService>.Instance.RequestProfilePopupInfo(EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerId, true);
    }

    void OnPlayButtonClicked()
    {
        PopupController<EatMe.GameMode.ModeSelectionPopupController>.Instance.Show();
    }

    public PageType GetCurrentPage()
    {
        return pagesController.CurrentActivePage;
    }

    public void ChangePageFromOutside(PageType page)
    {
        ChangePage(page);
    }

    /// <summary>
    /// NONE leaves the current page and the top bar alone but still passes NONE to the bottom bar.
    /// For any other page the top bar is hidden only on FISHES: FISHES hides it, while SHOP or
    /// BATTLE shows it.
    /// </summary>
    public void ChangePage(PageType page)
    {
        if (page != PageType.NONE)
        {
            pagesController.ChangePage(page);
            topBarController.SetActive(page != PageType.FISHES);
        }

        bottomBtnsController.SetBottomBarState(page);
    }

    public void ShowLobby(bool flag)
    {
        // Alpha, interactable and blocksRaycasts change together, so a hidden lobby neither shows
        // nor takes clicks. Button availability is recomputed from games played on every call,
        // whether showing or hiding.
        canvasGroup.alpha = flag ? 1 : 0;
        canvasGroup.interactable = flag;
        canvasGroup.blocksRaycasts = flag;

        LobbyBgEffect.SetActive(flag);

        pagesController.UpdateButtonEnable(EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
        pagesController.ShowLobby(flag);
    }

    public void UpdatePlayerCoin(long coin)
    {
        topBarController.UpdatePlayerCoin(coin);
    }

    public void UpdatePremiumCurrency(long premiumCurrency)
    {
        topBarController.UpdatePremiumCurrency(premiumCurrency);
    }

    public void SetDoubleCoinDayState(bool isOn)
    {
        pagesController.SetDoubleCoinDayState(isOn);
    }

    public void UpdateTrophies(int trophies)
    {
        topBarController.UpdateTrophies(trophies);
    }

    public void ShowGameInviteNotification(EatMe.FriendList.GameInvitation data)
    {
        ShowGameInvite(data);
    }

    public void ShowGameInvite(EatMe.FriendList.GameInvitation invite)
    {
        Debug.LogWarningFormat("==== ShowGameInvite ====");
        // Shows the notification, then fills it with the invite; both the friend-service event and
        // ShowGameInviteNotification take this path.
        inviteNotificationView.ShowNotification();
        inviteNotificationView.SetData(invite);
    }

    void OnAcceptGameInvite(long playerId)
    {
        // Joins the friend's room only when the friend service allows it, otherwise shows a
        // localized room-missing message; the notification closes in both cases.
        if (Singleton<EatMe.FriendList.FriendService>.Instance.CanJoinToRoom(playerId))
        {
            BranoVex.Util.Singleton<Assets.EatMe.Scripts.PlayingTogether.JoinFriendsRoom>.Instance.Initialztion(playerId);
        }
        else
        {
            PopupController<GenericPopupController>.Instance.ShowMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("Gift_karmaErrorHeading"), SmartLocalization.LanguageManager.Instance.GetTextValue("Message_RoomDoesntExist"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Close"), null);
        }

        inviteNotificationView.HideNotification();
    }

    public void OnDeclineGameInvite()
    {
        inviteNotificationView.HideNotification();
    }
}
