/*
 * Base for lobby pages. It hides or shows a page through its CanvasGroup's alpha, interactivity
 * and raycast blocking, leaving the GameObject active.
 */
using UnityEngine;



namespace EatMe.UI {
	public class LobbyPage : MonoBehaviour
	{
		private CanvasGroup canvasGroup;

		/// <summary>
		/// Needs a CanvasGroup on the same object; subclasses must call this before ShowPage runs.
		/// </summary>
		protected virtual void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}

		public virtual void ShowPage(bool active)
		{
			canvasGroup.alpha = active ? 1 : 0;
			canvasGroup.interactable = active;
			canvasGroup.blocksRaycasts = active;
		}
	}
}
