/*
 * Shows a popup telling the player they lack a currency. It keeps that currency so the shop button
 * can open the shop focused on a matching product. When the shop isn't supported, the button only
 * closes the popup.
 */
using EatMe.Scripts.Util;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using EatMe.UI.Lobby_2_0;
using EatMe.Shop;
using Calleza.Enums;

public class NotEnoughCurrencyPopupController : PopupController<NotEnoughCurrencyPopupController>
{
	private const string TitleFormat = "NotEnoughTitle";
	private const string MsgFormat = "NotEnoughMsg";
	
	public Text Title;
	public Text Messenge;
    public Text ShopButtonText;
	public Button ButtonShop;
	public Button ButtonClose;

    CurrencyType currency;

	protected override void Awake()
	{
        base.Awake();
		
		ButtonShop.onClick.AddListener(OnShopClicked);
		ButtonClose.onClick.AddListener(Hide);
        // The label is chosen once on Awake, so it reads "Default_Ok" whenever the shop isn't
        // supported.
        ShopButtonText.text =
  LanguageManager.Instance.GetTextValue(ShopService.IsShopSupported ? "Shop" : "Default_Ok");
    }
	
    private void OnShopClicked()
    {
        if(ShopService.IsShopSupported)
        {
            LobbyController.Instance.ChangePageFromOutside(PageType.SHOP);
            // Coins map to CHIPS, and every other currency maps to PREMIUM_CURRENCY.
            ShopService.Instance.SetShopListFocusTo(currency == CurrencyType.Coins ? ProductType.CHIPS : ProductType.PREMIUM_CURRENCY);
        }
        Hide();
    }

	public void ShowNotEnoughPopup(CurrencyType currency, AcquireItemSource source)
	{
        this.currency = currency;
		// The localized currency name fills the localized title template, and the message on the
		// next line is built the same way.
		Title.text = string.Format(LanguageManager.Instance.GetTextValue(TitleFormat), LanguageManager.Instance.GetTextValue(currency.ToString()));
        Messenge.text = string.Format(LanguageManager.Instance.GetTextValue(MsgFormat), LanguageManager.Instance.GetTextValue(currency.ToString()));
		Show();
		// The purchase source is recorded so that purchases made after this popup are attributed
		// to it.
		ServiceIAP.Instance.SetPurchaseSource(source);
	}
}
