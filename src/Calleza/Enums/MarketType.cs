/*
 * Values are implicit: the first store entry is 0, and RESERVED_5 through RESERVED_10 hold 9
 * through 14.
 */
namespace Calleza.Enums
{
    public enum MarketType
    {
        GOOGLE_APP_STORE,
        APPLE_APP_STORE,
        DIRECPAY,
        BOKUPAY,
        FACEBOOK,
        UC_WEB,
        POKKT,
        PREMIUM_CURRENCY_STORE,
        DAILY_CHIPS_STORE,
        RESERVED_5,
        RESERVED_6,
        RESERVED_7,
        RESERVED_8,
        RESERVED_9,
        RESERVED_10,
    }
}
