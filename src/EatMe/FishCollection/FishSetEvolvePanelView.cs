/*
 * Shows a fish set's evolution stages as a grid of FishSetEvolveView items, with arrow images
 * between neighbouring stages, and passes item clicks upward tagged with the set's FishId.
 * UpdateFishSet moves the OnUpdated subscription from the previous set to the new one and rebuilds
 * the grid. Every later OnUpdated rebuilds the grid from the same set. The click handlers,
 * UpdateItem and the tutorial query all read fishSet, so UpdateFishSet has to run before any of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.GameData;
using Calleza.Packets;
using EatMe.Tutorial;
using System;
using System.Collections.Generic;

namespace EatMe.FishCollection {
	public class FishSetEvolvePanelView : GridView<FishSetEvolveView, SM_FISH_EVOLUTION_INFO>, IGetLobbyTutorialAction {
		public List<Image> evoluteArrows;

		public event System.Action<sbyte ,sbyte> OnEvloveFishIconClickedEvent;
		public event System.Action<sbyte ,sbyte> OnCollectEvloveFishClickedEvent;

		/// <summary>
		/// Current set, also the source of FishId and ActiveSkinId. It is unsubscribed on
		/// replacement and in OnDestroy so a discarded panel stops receiving updates.
		/// </summary>
		FishSet fishSet;

		public void UpdateFishSet(FishSet fishSet) {
			if (this.fishSet != null) {
				this.fishSet.OnUpdated -= OnFishSetUpdated;
			}

			this.fishSet = fishSet;
			this.fishSet.OnUpdated += OnFishSetUpdated;
			UpdateGrid(fishSet.Evolutions);
        }

		void OnDestroy() {
			if (fishSet != null) {
				fishSet.OnUpdated -= OnFishSetUpdated;
			}
		}

		protected void OnFishSetUpdated() {
			UpdateFishSet(fishSet);
		}

		protected override void UpdateItem(FishSetEvolveView item, SM_FISH_EVOLUTION_INFO data) {
			item.SetFishData(data, fishSet.ActiveSkinId);
        }

		protected override void RegisterEvents(FishSetEvolveView item) {
			item.OnEvloveFishIconClickedEvent += OnEvloveFishIconClicked;
			item.OnCollectEvloveFishClickedEvent += OnCollectEvloveFishClicked;
		}

        protected override void UpdateGrid(SM_FISH_EVOLUTION_INFO[] arr) {
			// Arrow i sits between stage i and stage i+1. For example, with 3 evolutions and 4
			// arrows, arrows 0 and 1 show and arrows 2 and 3 hide.
			for (int i = 0; i < evoluteArrows.Count; i++) {
				// SET ARROW VISIBLE IF THERE IS A NEXT EVOLUTION
				evoluteArrows[i].gameObject.SetActive(arr.Length > i + 1);
			}

			base.UpdateGrid(arr);
        }

		protected void OnEvloveFishIconClicked(sbyte evolution) {
			if (OnEvloveFishIconClickedEvent != null) {
				OnEvloveFishIconClickedEvent(fishSet.FishId, evolution);
			}
		}

		protected void OnCollectEvloveFishClicked(sbyte evolution) {
			if (OnCollectEvloveFishClickedEvent != null) {
				OnCollectEvloveFishClickedEvent(fishSet.FishId, evolution);
			}
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
			// The tutorial always points at the second stage item, so the grid needs at least two
			// items by then.
			return list[1].GetLobbyTutorialAction(state);
		}

		public void ShowLobby(bool flag) {
			list.ForEach(icon => {
				icon.ShowLobby(flag);
            });
        }
    }
}
