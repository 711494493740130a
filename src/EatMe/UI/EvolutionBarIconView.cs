/*
 * Shows one fish icon for a stored fish type and evolution, with an optional lock overlay. SetIcon
 * stores both values and loads the icon; OnEnable reloads it from them and OnDisable unloads it,
 * so the icon is only held while the object is enabled.
 */
using EatMe.Scripts.Util;
using EatMe.Character;
using EatMe.Level.Spawn;
using EatMe.FishCollection;
using UnityEngine;

namespace EatMe.UI {
	public class EvolutionBarIconView : MonoBehaviour {

		public FishIcon fishIcon;
		public GameObject LockedIcon;

		FishType fishType;
		sbyte evoId;
		CanvasGroup canvasGroup;

		public void SetIcon(FishType fishType,int evolutionId,bool isUnlocked) {
			this.fishType = fishType;
			// The int is narrowed to sbyte without a range check, so values outside -128..127
			// wrap.
			this.evoId = (sbyte) evolutionId;
			LoadAssets ();
			if(LockedIcon != null) {
				LockedIcon.SetActive(!isUnlocked);
			}
		}

		public void SetActive(bool flag) {
			if(canvasGroup == null) {
				// The CanvasGroup is added on the first call and reused, so hiding never
				// deactivates the object or triggers OnDisable.
				canvasGroup = this.gameObject.AddComponent<CanvasGroup> ();
			}
			canvasGroup.alpha = flag ? 1 : 0;
			canvasGroup.blocksRaycasts = flag;
			canvasGroup.interactable = flag;
		}

		private void LoadAssets() {
            fishIcon.SetFish(fishType, evoId, PetDB.ViewType.Parrot);
        }

		private void OnEnable() {
			LoadAssets ();
		}

		private void OnDisable() {
			fishIcon.UnloadFishIcon ();
		}

	}

}
