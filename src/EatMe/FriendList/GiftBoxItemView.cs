/*
 * Shows one gift box: a fish bowl spawned on start, and an item image hidden until the box opens.
 * Open pops the bowl and starts a one-second coroutine. In that second the bowl moves down and
 * shrinks while the item grows, rises and spins. When the coroutine ends it clears its handle and
 * raises the completion event, and IsOpening is true only while that handle is set.
 */
using UnityEngine;
using System.Collections;
using EatMe.FishBowl;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

namespace EatMe.FriendList {
	public class GiftBoxItemView : MonoBehaviour {
		public event System.Action OnOpenAnimationCompletedEvent;

		public FishBowlImageView fishBowl;
		public Image itemImage;
		public CanvasGroup canvasGroup;

		private Coroutine animationTask;

		public bool IsOpening {
			get { return animationTask != null; }
		}

		void Start() {
			itemImage.gameObject.SetActive (false);
			fishBowl.WarpUp ();
			fishBowl.Spawn (true);
		}

		public void UpdateItem(GiftBoxItemData data) {
			itemImage.sprite = data.itemSprite;
		}

		public void Open() {
			fishBowl.Pop ();

			// The bowl is popped on every call, but this guard stops a second exhibition from
			// starting while one is running.
			if (animationTask == null) {
				animationTask = StartCoroutine (Exhibition ());
			}
		}

		public void SetActive(bool flag) {
			this.canvasGroup.alpha = flag ? 1 : 0;
			this.canvasGroup.blocksRaycasts = flag;
			this.canvasGroup.interactable = flag;
		}

		private IEnumerator Exhibition() {
			itemImage.gameObject.SetActive (false);
			iTween.MoveTo (fishBowl.gameObject, iTween.Hash("position", new Vector3(0, -80, 0), "easetype", iTween.EaseType.easeOutQuad, "islocal", true, "time", 0.5f));
			iTween.ScaleTo (fishBowl.gameObject, iTween.Hash("scale", Vector3.one * 0.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true, "time", 0.5f));
			itemImage.gameObject.SetActive (true);
			// Starts from zero scale so the tween grows the item from nothing to full size.
			itemImage.transform.localScale = Vector3.zero;
			iTween.MoveTo (itemImage.gameObject, iTween.Hash("position", new Vector3(0, 80, 0), "easetype", iTween.EaseType.easeOutQuad, "islocal", true, "time", 1.0f));
			iTween.ScaleTo (itemImage.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuad, "islocal", true, "time", 1.0f));
			// Two full clockwise turns over the same second as the move and the scale.
			iTween.RotateAdd (itemImage.gameObject, iTween.Hash("z", -720f, "easetype", iTween.EaseType.linear, "islocal", true, "time", 1.0f));
			yield return new WaitForSeconds (1.0f);
			// Cleared before the event is raised, so handlers already see IsOpening as false.
			animationTask = null;
			if (OnOpenAnimationCompletedEvent != null) {
				OnOpenAnimationCompletedEvent ();
			}
		}
	}
}
