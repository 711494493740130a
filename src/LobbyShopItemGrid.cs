using System;
using System.Linq;
using EatMe;
using EatMe.Tutorial;

/// <summary>
/// One section of the lobby shop: a grid of LobbyShopItemView, one per item, whose taps go to the
/// purchase callback given with the items.
/// </summary>
public class LobbyShopItemGrid : GridView<LobbyShopItemView, ShopItem>
{
    private Action<string> onRequestPurchaseItem;

    public void UpdateItems(ShopItem[] items, Action<string> onRequestPurchaseItem)
    {
        this.onRequestPurchaseItem = onRequestPurchaseItem;
        UpdateGrid(items);
    }

    /// <summary>
    /// Points at the first item already bought (the daily shop tooltip explains those), else at the
    /// first item shown; null when the grid is empty.
    /// </summary>
    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        var shown = list.Where(item => item.gameObject.activeSelf).ToList();
        var itemView = shown.FirstOrDefault(item => item.IsItemAlreadyBought) ?? shown.FirstOrDefault();
        return itemView != null ? itemView.GetLobbyTutorialAction(state) : null;
    }

    protected override void RegisterEvents(LobbyShopItemView item)
    {
        item.OnRequestPurchaseItem += OnRequestPurchaseItem;
    }

    protected override void UpdateItem(LobbyShopItemView item, ShopItem data)
    {
        item.SetItem(data);
    }

    private void OnRequestPurchaseItem(string productId)
    {
        if (onRequestPurchaseItem != null)
        {
            onRequestPurchaseItem(productId);
        }
    }
}
