using System;
using Calleza.Enums;
using EatMe.Tutorial;

namespace EatMe.Shop
{
    /// <summary>
    /// The lobby shop page as ShopController drives it: taps go out as events, item lists and the
    /// daily timer come in.
    /// </summary>
    public interface IShopView : IGetLobbyTutorialAction
    {
        event Action<string> OnRequestPurchaseItem;
        event Action OnRequestGetFreeCoinByTapjoy;
        event Action OnRequestGetFreeCoinByVideo;
        event Action OnShowShopPageEvent;

        void UpdateItems(ShopItem[] items);
        void UpdateDailyItems(ShopItem[] items);
        void UpdateDailyItemTimer(long sec);
        void SetShopListFocusTo(ProductType type);
        void EnableScrollRect(bool flag);
    }
}
