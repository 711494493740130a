/*
 * Controls the friend gift box popup: it hides when the view asks to close, and ShowPopup only
 * calls base Show without reading the packet.
 */
using UnityEngine;
using EatMe.Scripts.Util;
using SmartLocalization;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.Tutorial;

namespace EatMe.FriendList
{
	public class FriendGiftBoxPopupController : PopupViewController<FriendGiftBoxPopupController, FriendGiftBoxPopupView>
	{
		protected override void Awake()
		{
			base.Awake();

			View.OnRequestCloseEvent += Hide;
			View.Clicked += ()=>{
			};

		}

		public void ShowPopup(SM_CLAIM_GIFT_RESPONSE packet)
		{
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();
		}

	}
}
