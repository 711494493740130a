using System;
using System.Linq;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the shell packs for sale and forwards taps as events; the controller decides what to do.
/// </summary>
public class ShellPurchasePopupView : MonoBehaviour, IView
{
    public Button CloseButton;
    public Button BlackBGButton;
    public LobbyShopItemGrid ShellGrid;

    public event Action OnCloseClickedEvent;
    public event Action<string> OnRequestPurchaseItem;

    private void Awake()
    {
        CloseButton.onClick.AddListener(OnCloseClicked);
        // Tapping the dark backdrop closes the popup just like the close button.
        BlackBGButton.onClick.AddListener(OnCloseClicked);
    }

    private void OnCloseClicked()
    {
        if (OnCloseClickedEvent != null)
        {
            OnCloseClickedEvent();
        }
    }

    private void OnPurchaseItemClicked(string productId)
    {
        if (OnRequestPurchaseItem != null)
        {
            OnRequestPurchaseItem(productId);
        }
    }

    /// <summary>
    /// Only the shell packs of the list are shown; a null list shows none.
    /// </summary>
    public void UpdateItems(ShopItem[] items)
    {
        var shellPacks = (items ?? new ShopItem[0]).Where(item => item.itemType == ProductType.PREMIUM_CURRENCY).ToArray();
        ShellGrid.UpdateItems(shellPacks, OnPurchaseItemClicked);
    }
}
