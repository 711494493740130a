/*
 * Shows the shell purchase popup with the shop items stored on ServiceGameOver and routes purchase
 * requests. Premium-currency products open the buy-currency popup with the matching shop item; any
 * other product starts a consumable store purchase.
 */
using System.Linq;
using EatMe.Scripts.GameData.PlayerData;
using EatMe.Scripts.Util;
using EatMe.GameOver;
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Util;

public class ShellPurchasePopupController : PopupViewController<ShellPurchasePopupController, ShellPurchasePopupView>
{
	private  ShopItem[] shopItems;

	protected override void Awake()
	{
		base.Awake();
		View.OnCloseClickedEvent += OnRequestClosePopup;
		View.OnRequestPurchaseItem += OnPurhaseItem;
	}

	private void OnRequestClosePopup()
	{
		Hide();
	}

	private void OnPurhaseItem(string productId)
	{
		// First throws if no store product has this id.
		AppProduct appProduct = ServiceIAP.Instance.Products.First(p => p.productId == productId);
		if (appProduct.ProductType == ProductType.PREMIUM_CURRENCY)
		{
			ShopItem item = shopItems.FirstOrDefault(i => i.ProductId == productId);
			PopupController<BuyCurrencyPopupController>.Instance.ShowBuyCurrencyPopup(item);
		}
		else
			ServiceIAP.Instance.PurchaseConsumableProduct(productId);
	}

	public void ShowShellPurchase()
	{
		shopItems = ServiceGameOver.Instance.ShopItems;
		View.UpdateItems(shopItems);
		Show();
	}
}
