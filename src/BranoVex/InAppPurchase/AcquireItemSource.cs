/*
 * Enumerates sources for acquiring an item, such as top bar buttons, shop pages and not-enough
 * prompts. Values are implicit in declaration order, so TOP_BAR_COINS is 0 and DAILY_SHOP is 19.
 */
namespace BranoVex.InAppPurchase
{
    public enum AcquireItemSource
    {
        TOP_BAR_COINS,
        TOP_BAR_SHELLS,
        BOTTOM_BAR_SHOP, //from the main menu shop page
        NOT_ENOUGH_INSTANT_OPEN_GAME_RESULT,
        NOT_ENOUGH_FOR_SKINS,
        NOT_ENOUGH_FISHBOWL_OPEN_NOW,
        NOT_ENOUGH_UPGRADE,
        NOT_ENOUGH_FOR_FISH_TANKS,
        NOT_ENOUGH_FOR_COIN_PACKS,
        TODAYS_SPECIAL,
        BUY_SKIN,
        FISH_UPGRADE,
        FISH_BOWL_FORCE_UNLOCK,
        FACBEOOK_CONNECT,
        FRIEND_INVITE,
        PAY_FOR_RESPAWN,
        WATCH_VIDEO,
        BUY_ITEM,
        NOT_ENOUGH_FOR_ITEMS,
        DAILY_SHOP
    }
}
