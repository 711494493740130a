/// <summary>
/// An item of today's daily shop. Each can be bought once a day, so CanBuy answers whether it is
/// still unbought, whatever the player can afford (the price is checked apart, with
/// IsEnoughPrice).
/// </summary>
public class DailyShopItem : ShopItem
{
    public bool IsBought;

    public override bool CanBuy()
    {
        return !IsBought;
    }
}
