/*
 * Shows the selected skin's name, description and diamond price, a buy or equip button, and a grid
 * of the fish's evolution icons drawn in that skin. UpdateFishEvolutionSkin stores the evolution
 * list and then calls UpdateSelectedSkin, which rebuilds the grid from the stored list. Calling
 * UpdateSelectedSkin alone therefore reuses the last list. Buy and equip raise events carrying the
 * fish type and skin id of the last selected skin.
 */
using System;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Calleza.Enums;
using EatMe.GameData;
using BranoVex.Util;

namespace EatMe.FishCollection {
	public class FishSetInfoSkinPanelDetailsView : GridView<FishIcon, SM_FISH_EVOLUTION_INFO> {
		public Text skinNameText;
		public Text skinDescText;

		public Button equipBtn;
		public Button buyBtn;
		public Text EquipText;
		public Text BuyText;
		public TextMeshProUGUI costText;
		public CurrencyType buySkinCurrency;

		const string BUY_SKIN_COST_FORMAT = "{0}<sprite={1}>";

		public event Action<sbyte, sbyte> OnEquipSkinClickedEvent;
		public event Action<sbyte, sbyte> OnBuySkinClickedEvent;
		
		FishSkinInfo skinInfo;
		/// <summary>
		/// The stored list is redrawn on every skin change. It stays unset until
		/// UpdateFishEvolutionSkin runs.
		/// </summary>
		SM_FISH_EVOLUTION_INFO[] evolutionInfos;

		protected override void Awake() {
			base.Awake();
			equipBtn.onClick.AddListener(OnEquipClicked);
			buyBtn.onClick.AddListener(OnBuyClicked);
		}

		void Localization() {
			EquipText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Equip");
			BuyText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("BuyNow");
		}

		void OnEquipClicked() {
			if (OnEquipSkinClickedEvent != null) {
				OnEquipSkinClickedEvent((sbyte)skinInfo.fishType, skinInfo.skinId);
			}
		}

		void OnBuyClicked() {
			if (OnBuySkinClickedEvent != null) {
				OnBuySkinClickedEvent((sbyte)skinInfo.fishType, skinInfo.skinId);
			}
		}

		public void UpdateSelectedSkin(FishSkinInfo skinInfo, sbyte activeSkinId) {
			this.skinInfo = skinInfo;
			// Buy shows only for skins not owned, and equip only for owned skins other than the
			// active one. The active owned skin shows neither button.
			buyBtn.gameObject.SetActive(!skinInfo.Owned);
			equipBtn.gameObject.SetActive(skinInfo.Owned && skinInfo.skinId != activeSkinId);
			skinNameText.text = skinInfo.Name;
			skinDescText.text = skinInfo.Desc;
			// The inspector value is replaced on every selection, so the price always uses the
			// diamond sprite. It turns red when the player's premium currency cannot cover it.
			buySkinCurrency = CurrencyType.DIAMOND;
			costText.text = string.Format(BUY_SKIN_COST_FORMAT, skinInfo.Cost, (int)buySkinCurrency);
			costText.color = Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(skinInfo.Cost) ? Color.white : Color.red;

			UpdateGrid(evolutionInfos);
        }

		public void UpdateFishEvolutionSkin(SM_FISH_EVOLUTION_INFO[] infos, FishSkinInfo skinInfo, sbyte activeSkinId) {
			evolutionInfos = infos;
			UpdateSelectedSkin(skinInfo, activeSkinId);
        }

		public void ShowLobby(bool flag) {
			// Only hiding has an effect here: the icons' art is unloaded, and nothing is reloaded
			// when shown again.
			if (!flag) {
				list.ForEach(icon => {
					icon.UnloadFishIcon();
				});
			}
		}

		protected override void UpdateItem(FishIcon item, SM_FISH_EVOLUTION_INFO data) {
			// Evolution icons are drawn at 1.5 times their prefab scale, in the selected skin
			// rather than the active one.
			item.transform.localScale = Vector3.one * 1.5f;
			item.SetFish(data.FishType, data.evolution, skinInfo.skinId);
		}
	}
}
