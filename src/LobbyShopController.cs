/*
 * Runs the lobby shop page. Awake finds the IShopView on the same object and registers it with
 * ShopService, and ShowPage turns that view's scroll rect on or off with the page, so ShowPage
 * depends on Awake having run first.
 */
using UnityEngine;
using EatMe.UI;
using Calleza.Enums;
using EatMe.Shop;
using BranoVex.Util;

public class LobbyShopController : LobbyPage, ILobbyPageController 
{
    private IShopView shopView;
	public override void ShowPage (bool flag)
	{
		base.ShowPage (flag);
        shopView.EnableScrollRect(flag);
	}

	#region ILobbyPageController implementation

	public Transform ViewTransform {
		get {
			return transform;
		}
	}

	public PageType pageType {
		get {
			return PageType.SHOP;
		}
	}
	#endregion
	
	protected override void Awake()
    {
        base.Awake();
        shopView = GetComponent<IShopView>();
        ShopService.Instance.RegisterShopView(shopView);
    }
}
