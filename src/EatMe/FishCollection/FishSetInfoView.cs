using System;
using System.Linq;
using Calleza.Enums;
using EatMe.FishBowl;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	/// <summary>
	/// Info page of one fish set: the selected evolution as a model with its name and text, the
	/// row of evolutions to pick from, the parts and hatch panel of a locked evolution, and the
	/// skins. Every choice goes out as an event; the controller answers with UpdateFishSetInfo.
	/// </summary>
	public class FishSetInfoView : MonoBehaviour, IFishSetInfoView
	{
		public Text fishNameText;
		public Text evolutionNameText;
		public Text evolutionDescText;
		public FishIcon fishModel;
		public FishSetEvolvePanelView evolvePanelView;
		public FishSetInfoLockedView lockedView;
		public FishSetInfoSkinPanelOptionView skinOptionView;
		public Button closeBtn;
		public Button bonusBtn;
		public Button statisticBtn;
		public Button customizeBtn;
		public Text customizeText;
		public BubbleMsgViewData closeBubbleData;
		public BubbleMsgViewData customizeBubbleData;

		public event Action OnCustomizeClickedEvent;
		public event Action OnRequestClose;
		public event Action<sbyte> OnClickSkin;
		public event Action<sbyte> OnRequestStartBreedingEvent;
		public event Action<sbyte> OnRequestSpeedupBreedingEvent;
		public event Action<sbyte> OnRequestClaimEvolutionEvent;
		public event Action<sbyte> OnSelectFishModelEvent;
		public event Action<sbyte> OnRequestCollectEvent;
		public event Action OnBonusClickedEvent;
		public event Action OnStatiticClickedEvent;

		public int SelectedEvolutionId { get; set; }

		FishSet fishSet;
		FishSetInfoSkinPanelView skinPanelView;

		/// <summary>
		/// The skin page sits beside this view on the collection page and shows the same set.
		/// </summary>
		FishSetInfoSkinPanelView SkinPanelView
		{
			get
			{
				if (skinPanelView == null && transform.parent != null)
				{
					skinPanelView = transform.parent.GetComponentInChildren<FishSetInfoSkinPanelView>(true);
				}
				return skinPanelView;
			}
		}

		void Awake()
		{
			closeBtn.onClick.AddListener(() => Raise(OnRequestClose));
			bonusBtn.onClick.AddListener(() => Raise(OnBonusClickedEvent));
			statisticBtn.onClick.AddListener(() => Raise(OnStatiticClickedEvent));
			customizeBtn.onClick.AddListener(() => Raise(OnCustomizeClickedEvent));

			lockedView.OnRequestHatchEvent += OnRequestHatch;
			lockedView.OnRequestSpeedUpEvent += () => Raise(OnRequestSpeedupBreedingEvent, (sbyte)SelectedEvolutionId);
			lockedView.OnRequestCollectEvent += () => Raise(OnRequestCollectEvent, (sbyte)SelectedEvolutionId);

			evolvePanelView.OnEvloveFishIconClickedEvent += (fishId, evolution) => Raise(OnSelectFishModelEvent, evolution);
			evolvePanelView.OnCollectEvloveFishClickedEvent += (fishId, evolution) => Raise(OnRequestCollectEvent, evolution);

			skinOptionView.OnSelectSkinEvent += skinId => Raise(OnClickSkin, skinId);

			customizeText.text = LanguageManager.Instance.GetTextValue("Customize");
		}

		/// <summary>
		/// The hatch animation has played: breeding is asked for and the page redrawn at once, as
		/// the service marks the evolution breeding without raising an update.
		/// </summary>
		void OnRequestHatch()
		{
			Raise(OnRequestStartBreedingEvent, (sbyte)SelectedEvolutionId);
			UpdateFishSetInfo(fishSet, SelectedEvolutionId);
		}

		public void UpdateFishSetInfo(FishSet fishSetSet, int defaultSelectedEvolution)
		{
			fishSet = fishSetSet;
			SelectedEvolutionId = defaultSelectedEvolution;

			var evolutionInfo = fishSet.GetEvolutionInfo(SelectedEvolutionId);

			fishNameText.text = fishSet.Name;
			evolutionNameText.text = evolutionInfo.Name;
			evolutionDescText.text = evolutionInfo.Description;

			fishModel.SetFish(fishSet.FishType, evolutionInfo.evolution, fishSet.ActiveSkinId);
			fishModel.SetGray(evolutionInfo.fishState != FishEvolutionState.UNLOCKED);

			evolvePanelView.UpdateFishSet(fishSet);

			// A redraw in the middle of the hatch animation would put the parts back into the grid.
			if (!lockedView.IsPlayingHatchAnimation)
			{
				lockedView.UpdateView(evolutionInfo);
			}

			skinOptionView.UpdateFishSkins(fishSet.AvailableSkins.ToArray(), fishSet.ActiveSkinId);
			if (SkinPanelView != null)
			{
				SkinPanelView.UpdateFishSet(fishSet);
			}
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			switch (state)
			{
				case LobbyTutorialState.TAP_START_HATCH:
				case LobbyTutorialState.TAP_SPEEDUP_HATCH:
					return lockedView.GetLobbyTutorialAction(state);
				case LobbyTutorialState.CLOSE_FISHSETINFOPOPUP:
					return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, closeBubbleData, state, closeBtn);
				case LobbyTutorialState.TAP_CUSTOMIZE:
					return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, customizeBubbleData, state, customizeBtn);
				case LobbyTutorialState.INTRO_FISH_SKIN:
				case LobbyTutorialState.TAP_SKIN_ICON:
					return SkinPanelView != null ? SkinPanelView.GetLobbyTutorialAction(state) : null;
			}
			return null;
		}

		static void Raise(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		static void Raise(Action<sbyte> action, sbyte value)
		{
			if (action != null)
			{
				action(value);
			}
		}
	}
}
