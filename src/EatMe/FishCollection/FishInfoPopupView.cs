/*
 * Displays fish statistics as a grid, with a localized header and a close button that raises
 * OnRequestCloseEvent. DisplayFishInfoView hands the items to the base grid, which fills each row
 * view through UpdateItem.
 */
using System;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	public class FishInfoPopupView : GridView<FishInfoItemView, FishStatisticsItem>, IView
	{
		public Text header;
		public Button closeBtn;
		
		public event Action OnRequestCloseEvent;

		protected override void Awake()
		{
			base.Awake();

			closeBtn.onClick.AddListener(OnRequestClose);

			header.text = LanguageManager.Instance.GetTextValue("Statistics");
		}

		private void OnRequestClose()
		{
			if(OnRequestCloseEvent != null)
			{
				OnRequestCloseEvent();
			}
		}

		public void DisplayFishInfoView(FishStatisticsItem[] datas)
		{
			UpdateGrid(datas);
		}

		protected override void UpdateItem(FishInfoItemView item, FishStatisticsItem data)
		{
			item.SetItemInfo(data);
		}


	}
}
