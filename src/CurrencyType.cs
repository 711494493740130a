/// <summary>
/// What a price or reward is paid in. The server names the soft currency chips and the premium
/// currency shells, the shop calls them coins and diamonds: those names are the same values.
/// The value is also the currency's sprite index in TextMeshPro sprite tags.
/// </summary>
public enum CurrencyType
{
    COIN = 0,
    DIAMOND = 1,
    REAL_MONEY = 2,

    CHIPS = COIN,
    Coins = COIN,
    SHELL = DIAMOND,
}
