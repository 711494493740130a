/*
 * Acts as the lobby's fish collection page. Awake wires up the scroll view, info view, skin panel
 * and evolve panel, and their events are raised again through this page's own events, so one
 * listener handles selection, evolution, skin and back actions. Callers push data in through the
 * Update methods, and SetGridActive toggles between the grid layout and the info view. Switching
 * between the info view and the skin panel runs as a coroutine: it scales one panel's x down,
 * swaps the active states, then scales the other panel up. Tutorial states are routed to whichever
 * child view owns the relevant control.
 */
using System.Collections;
using EatMe.Character;
using EatMe.FishBowl;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using BranoVex.Util;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace EatMe.FishCollection
{

	public class FishCollectionView : LobbyPage, IFishCollectionView, IGetLobbyTutorialAction, IView
	{
		private const string OWNED_VALUE_FORMAT = "{0} / {1}";
		/// <summary>
		/// Duration of each half of a panel switch, so a full switch takes about 0.5 s.
		/// </summary>
		private const float SwitchPanelTimeInSec = .25f;

		public FishSetScrollview FishSetScrollview;

		public FishSetInfoView fishSetInfoView;

		public FishSetInfoSkinPanelView fishSkinPanelView;
		
		public FishSetEvolvePanelView fishSetEvolvePanelView;
		
		public GameObject topBar;
		public Text TopBarOwnedText;
		public TextMeshProUGUI TopBarOwnedValue;
		public BubbleMsgViewData introBubbleData;
		public Button backBtn;
		
		public Transform FishSetParentTransform { get { return FishSetScrollview.myGrid.transform; } }

		public IFishSetInfoView FishSetInfoView { get {  return fishSetInfoView; } }

		public Transform ViewTransform
		{
			get { return transform; }
		}

		public event System.Action<int> OnUpdateSelectedFishEvent;
		public event System.Action<sbyte, sbyte> OnEvloveFishIconClickedEvent;
		public event System.Action<sbyte, sbyte> OnCollectEvloveFishClickedEvent;
		public event System.Action<sbyte, sbyte> OnRequestEquipSkinEvent;
		public event System.Action<sbyte, sbyte> OnRequestBuySkinEvent;
		public event System.Action<int> OnCenterItemMoveTweenCompletedEvent;
		public event System.Action OnBackClickedEvent;

		protected override void  Awake()
		{
			base.Awake();

			// Subscriptions happen in Awake, so events that child views raise before this page
			// wakes are not forwarded.
			FishSetScrollview.OnCenterItemUpdatedEvent += OnUpdateSelectedFish;
			FishSetScrollview.OnCenterItemMoveTweenCompletedEvent += OnCenterItemMoveTweenCompleted;

			FishSetInfoView.OnCustomizeClickedEvent += OnRequestSwitchToSkinPanel;

			fishSkinPanelView.OnBackClickedEvent += OnRequestSwitchBackToFishSetInfoView;
			fishSkinPanelView.OnRequestEquipSkinEvent += OnRequestEquipSkin;
			fishSkinPanelView.OnRequestBuySkinEvent += OnRequestBuySkin;

			fishSetEvolvePanelView.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
			fishSetEvolvePanelView.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;
			
			backBtn.onClick.AddListener(OnBackClicked);
			
			// init state
			fishSkinPanelView.transform.localScale = new Vector3(0, 1,1);
			// The skin panel starts inactive with its x scale at zero, so the first SwichPanal
			// call widens it from nothing.
			fishSkinPanelView.gameObject.SetActive(false);

			TopBarOwnedText.text = LanguageManager.Instance.GetTextValue("collection_owned");
		}

		public void InitializeFishSetsScrollview()
		{
			FishSetScrollview.InitScrollview();
		}

		/// <summary>
		/// True shows the evolve panel, scroll view and top bar and hides the info view; false
		/// inverts all four, so the two layouts never show together.
		/// </summary>
		public void SetGridActive(bool active)
		{
			fishSetEvolvePanelView.gameObject.SetActive(active);
			FishSetScrollview.SetActive(active);
			topBar.SetActive(active);
			fishSetInfoView.gameObject.SetActive(!active);
		}

		public void SetSelectedFish(int fishId)
		{
			FishSetScrollview.SelectItemById(fishId);
		}

		public bool IsItemAlreadyCenter(int fishId)
		{
			// True only when fishId equals the id of the item the scroll view currently has
			// centered.
			return fishId == FishSetScrollview.CenterItemId;
		}

		public void SetParent(Transform parent)
		{
			// Passing false for worldPositionStays keeps the local position, rotation and scale,
			// so the page lays out relative to its new parent.
			transform.SetParent(parent, false);
		}

		public void UpdateTopBarEvolutionsCount(int collectedEvolutions, int totalEvolutions)
		{
			// For example, 3 collected of 10 total displays "3 / 10".
			TopBarOwnedValue.text = string.Format(OWNED_VALUE_FORMAT, collectedEvolutions, totalEvolutions);
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			// Intro steps get a forced intro bubble from this page. Hatch steps go to the info
			// view, collect steps go to the evolve panel, and fish selection goes to whichever
			// fish set view is centered.
			switch(state)
			{
				// intro
				case LobbyTutorialState.SKIP_SPEEDUP_HATCH:
				case LobbyTutorialState.INTRO_FISH_COLLECTION_1:
				case LobbyTutorialState.INTRO_FISH_COLLECTION_2:
				case LobbyTutorialState.INTRO_FISH_COLLECTION_4:
				case LobbyTutorialState.INTRO_HATCH:
					return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, introBubbleData, state);
				// start hatch
				case LobbyTutorialState.TAP_START_HATCH:
				case LobbyTutorialState.TAP_SPEEDUP_HATCH:
				case LobbyTutorialState.CLOSE_FISHSETINFOPOPUP:
					return fishSetInfoView.GetLobbyTutorialAction(state);
				// collect
				case LobbyTutorialState.TAP_FISH_SET:
				case LobbyTutorialState.INTRO_FISH_COLLECTION_3:
					return fishSetEvolvePanelView.GetLobbyTutorialAction(state);
				case LobbyTutorialState.SELECT_FISH:
					return FishSetScrollview.CenterFishSetView.GetLobbyTutorialAction(state);
			}
			// Any state not listed falls through to here, is logged, and returns null, so callers
			// must handle a null action.
			Debug.LogFormat("FishCollectionView.GetLobbyTutorialAction | {0}", state);
			return null;
		}

		private void OnUpdateSelectedFish(int index)
		{
			if (OnUpdateSelectedFishEvent != null)
			{
				OnUpdateSelectedFishEvent.Invoke(index);
			}
		}
		
		private void OnCenterItemMoveTweenCompleted()
		{
			if (OnCenterItemMoveTweenCompletedEvent != null)
			{
				// Reports the scroll view's CenterItemId as read after the tween ends, not a value
				// carried by the event.
				OnCenterItemMoveTweenCompletedEvent.Invoke(FishSetScrollview.CenterItemId);
			}
		}

		public void UpdateEvolutionPanelView(FishSet fishSet)
		{
			fishSetEvolvePanelView.UpdateFishSet(fishSet);
		}

		public void SetActive(bool active)
		{
			ShowPage(active);

			// Only hiding is passed on to the evolve panel; showing the page leaves the panel's
			// lobby state unchanged.
			if (!active)
			{
				fishSetEvolvePanelView.ShowLobby(active);
			}
		}

		public void UpdateFishCardDatas(FishSet[] fishSets)
		{
			FishSetScrollview.UpdateScrollviewItems(fishSets);
		}

		public void SwitchBackToFishSetInfoView()
		{
			// Runs the same animated switch that the skin panel's back button triggers.
			OnRequestSwitchBackToFishSetInfoView();
		}

		private void OnRequestSwitchToSkinPanel()
		{
			StartCoroutine(SwichPanal(fishSetInfoView.gameObject, fishSkinPanelView.gameObject));
		}

		private void OnRequestSwitchBackToFishSetInfoView()
		{
			StartCoroutine(SwichPanal(fishSkinPanelView.gameObject, fishSetInfoView.gameObject));
		}

		IEnumerator SwichPanal(GameObject hide, GameObject show)
		{
			iTween.ScaleTo(hide, iTween.Hash("x", 0, "time", SwitchPanelTimeInSec, "easetype", iTween.EaseType.easeInExpo));

			// Waits as long as the scale-down lasts, so the hidden panel is deactivated only after
			// it has collapsed.
			yield return new WaitForSeconds(SwitchPanelTimeInSec);

			hide.gameObject.SetActive(false);
			show.gameObject.SetActive(true);

			// If an earlier switch collapsed the shown panel, this tween widens its x back to 1.
			iTween.ScaleTo(show, iTween.Hash("x", 1, "time", SwitchPanelTimeInSec, "easetype", iTween.EaseType.easeOutExpo));
		}

		private void OnRequestBuySkin(sbyte fishId, sbyte skinId)
		{
			if (OnRequestEquipSkinEvent != null)
			{
				OnRequestEquipSkinEvent.Invoke(fishId, skinId);
			}
		}

		private void OnRequestEquipSkin(sbyte fishId, sbyte skinId)
		{
			if (OnRequestBuySkinEvent != null)
			{
				OnRequestBuySkinEvent.Invoke(fishId, skinId);
			}
		}

		private void OnEvloveFishIconClicked(sbyte fishId, sbyte evolution)
		{
			if (OnEvloveFishIconClickedEvent != null)
			{
				OnEvloveFishIconClickedEvent.Invoke(fishId, evolution);
			}
		}

		private void OnCollectEvloveFishClicked(sbyte fishId, sbyte evolution)
		{
			if (OnCollectEvloveFishClickedEvent != null)
			{
				OnCollectEvloveFishClickedEvent.Invoke(fishId, evolution);
			}
		}

		private void OnBackClicked()
		{
			if(OnBackClickedEvent != null)
			{
				OnBackClickedEvent();
			}
		}
	}
}
