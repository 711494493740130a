using System;
using System.Linq;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	/// <summary>
	/// Skin page of a fish set: a row of the skins on offer and the details of the one picked,
	/// with its buy or equip button. Buy and equip go out with the fish id and skin id.
	/// </summary>
	public class FishSetInfoSkinPanelView : MonoBehaviour, IGetLobbyTutorialAction
	{
		public Text titleText;
		public Button backBtn;
		public FishSetInfoSkinPanelOptionView optionView;
		public FishSetInfoSkinPanelDetailsView detailsView;
		public BubbleMsgViewData introBubbleData;

		public event Action OnBackClickedEvent;
		public event Action<sbyte, sbyte> OnRequestBuySkinEvent;
		public event Action<sbyte, sbyte> OnRequestEquipSkinEvent;

		FishSet fishSet;
		sbyte pickedSkinId;

		void Awake()
		{
			backBtn.onClick.AddListener(OnBackClicked);
			optionView.OnSelectSkinEvent += OnSelectSkin;
			detailsView.OnBuySkinClickedEvent += OnBuySkinClicked;
			detailsView.OnEquipSkinClickedEvent += OnEquipSkinClicked;
			titleText.text = LanguageManager.Instance.GetTextValue("Customize");
		}

		/// <summary>
		/// Shows the skins of a set, starting on the skin it wears. The panel follows the set's
		/// updates (a bought or equipped skin) until another set is given.
		/// </summary>
		public void UpdateFishSet(FishSet fishSet)
		{
			if (this.fishSet != fishSet)
			{
				if (this.fishSet != null)
				{
					this.fishSet.OnUpdated -= OnFishSetUpdated;
				}
				this.fishSet = fishSet;
				this.fishSet.OnUpdated += OnFishSetUpdated;
			}

			pickedSkinId = fishSet.ActiveSkinId;
			UpdateSkins();
		}

		void OnFishSetUpdated()
		{
			UpdateSkins();
		}

		void UpdateSkins()
		{
			optionView.UpdateFishSkins(fishSet.AvailableSkins.ToArray(), pickedSkinId);
			detailsView.UpdateFishEvolutionSkin(fishSet.Evolutions, fishSet.GetFishSkinInfo(pickedSkinId), fishSet.ActiveSkinId);
		}

		void OnSelectSkin(sbyte skinId)
		{
			pickedSkinId = skinId;
			optionView.UpdateSelectedSkin(skinId);
			detailsView.UpdateSelectedSkin(fishSet.GetFishSkinInfo(skinId), fishSet.ActiveSkinId);
		}

		void OnBuySkinClicked(sbyte fishId, sbyte skinId)
		{
			if (OnRequestBuySkinEvent != null)
			{
				OnRequestBuySkinEvent(fishId, skinId);
			}
		}

		void OnEquipSkinClicked(sbyte fishId, sbyte skinId)
		{
			if (OnRequestEquipSkinEvent != null)
			{
				OnRequestEquipSkinEvent(fishId, skinId);
			}
		}

		void OnBackClicked()
		{
			if (OnBackClickedEvent != null)
			{
				OnBackClickedEvent();
			}
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			switch (state)
			{
				case LobbyTutorialState.INTRO_FISH_SKIN:
					return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, introBubbleData, state);
				case LobbyTutorialState.TAP_SKIN_ICON:
					return optionView.GetLobbyTutorialAction(state);
			}
			return null;
		}
	}
}
