/// <summary>
/// Marks a view that shows one ShopItem.
/// </summary>
public interface IShopItemView
{
}
