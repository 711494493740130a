/*
 * Links an IFishSetView to a FishSet. It pushes the set into the view when the set is assigned and
 * whenever it reports OnUpdated. It re-raises the view's collect, info-popup, select and
 * update-by-id requests as its own events with the same fish id. Initialize(parent) stores the
 * parent that LoadView reads, so the parent is set before the base initialization loads the view.
 * The view's events are wired in LoadView, so requests flow only after the view is loaded.
 */
using BranoVex.Util;

using UnityEngine;

using System;

using EatMe.GameData;
using EatMe.FishCollection;

using Calleza.Enums;
using Calleza.Packets;

public class FishSetController : BranoVex.Util.Controller<IFishSetView> {
	public event System.Action<int> OnRequestFishSetInfoPopupEvent;

	public event Action<int> OnRequestSelectFishSetEvent;

	public event Action<int> OnRequestCollectFishSetEvent;

	public event Action<int> OnRequestUpdateFishSetByIdEvent;
	public FishSet FishSet { get; private set; }

	private Transform viewParent;

	public void Initialize(UnityEngine.Transform parent) {
		viewParent = parent;
		Initialize();
	}

	protected override void LoadView() {
		base.LoadView();
		View.SetParent(viewParent);
		View.OnRequestCollectFishSetEvent += OnRequestCollectFishSet;
		View.OnRequestFishSetInfoPopupEvent += OnRequestFishSetInfoPopup;
		View.OnRequestSelectFishSetEvent += OnRequestSelectFishSet;
		View.OnRequestUpdateFishSetByIdEvent += OnRequestUpdateFishSetById;
	}

	/// <summary>
	/// Moves the OnUpdated subscription from the previous set to the new one, so only the current
	/// set refreshes the view, then draws it once straight away.
	/// </summary>
	public void UpdateFishCardDataController(FishSet fishSet) {
		if (FishSet != null) {
			FishSet.OnUpdated -= OnFishSetUpdated;
		}

		FishSet = fishSet;
		FishSet.OnUpdated += OnFishSetUpdated;
		View.UpdateFishSetController(FishSet);
	}

	public void SetSelected(bool selected) {
		View.UpdateFishSetSelected(selected);
	}

	public void ShowLobby(bool flag) {
		View.ShowLobby(flag);
	}

	public void ShowPage() {
		View.ShowPage();
	}

	void OnRequestCollectFishSet(int fishId) {
		if(OnRequestCollectFishSetEvent != null) {
			OnRequestCollectFishSetEvent(fishId);
		}
	}

	void OnRequestFishSetInfoPopup(int fishId) {
		if (OnRequestFishSetInfoPopupEvent != null) {
			OnRequestFishSetInfoPopupEvent(fishId);
		}
	}

	void OnRequestSelectFishSet(int fishId) {
		if (OnRequestSelectFishSetEvent != null) {
			OnRequestSelectFishSetEvent(fishId);
		}
	}

	void OnRequestUpdateFishSetById(int fishId) {
		if (OnRequestUpdateFishSetByIdEvent != null) {
			OnRequestUpdateFishSetByIdEvent(fishId);
		}
	}

	void OnFishSetUpdated() {
		View.UpdateFishSetController(FishSet);
	}
}
