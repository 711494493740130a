using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Character;
using EatMe.Scripts.Util;
using SmartLocalization;
using BranoVex.Util;
using BranoVex.Audio;
using EatMe.Profile;
using Calleza.Packets;
using Assets.EatMe.Scripts.FriendList;
using EatMe.Achievement;

namespace EatMe.FriendList
{
	/// <summary>
	/// Reveals gift boxes one at a time in a horizontal grid. ShowPopup resets the index, sets the
	/// header and message, and fills the grid; once the grid is built, the view places the first
	/// box without opening it. Each click, while no slide or open animation is running, updates the
	/// header, clears the message and moves to the current box. When the move finishes, that box is
	/// opened. When its opening animation completes, the message changes to the continue text and
	/// the index advances. Once every box has been opened, the next click asks to close the popup.
	/// </summary>
	public class FriendGiftBoxPopupView : GridView<GiftBoxItemView, GiftBoxItemData>, IView
	{
		public Text HeaderText;
		public Text TapToOpenMsgText;
		public Button PanelButton;
		public Button BackgroundButton;
		/// <summary>
		/// Declared new, hiding any inherited Clicked; it is raised on every click even when no box
		/// advances.
		/// </summary>
		public new event Action Clicked;
		public event Action OnRequestCloseEvent;
		public event Action OnPopupReadyEvent;

		GridLayoutGroup gridLayout;
		int currentIdx;
		iTween moveTween;
		int itemActiveCount;

		private const string HEADER_KEY_FORMAT = "FriendGiftBoxHeader";
		private const string TAP_TO_OPEN_KEY = "FriendGiftBoxTapToOpenMsg";
		private const string TAP_TO_CONTINUE_KEY = "FriendGiftBoxTapToContinueMsg";

		void Awake()
		{
			gridLayout = grid.GetComponent<GridLayoutGroup>();

			PanelButton.onClick.AddListener(OnClicked);
			BackgroundButton.onClick.AddListener(OnClicked);
		}

		void OnClicked()
		{

			// A non-null moveTween means a slide is still running, and an opening box blocks
			// advancing too, so taps during either animation do not skip ahead.
			if (moveTween == null)
			{
				bool IsAnyOpening = list.Any(item => item.IsOpening);
				if (!IsAnyOpening) {
					NextItem ();
				}
			
			}

			if (Clicked != null)
				Clicked();
		}

		void OnRequestClosePopup()
		{
			if (OnRequestCloseEvent != null)
				OnRequestCloseEvent ();
		}

		void NextItem()
		{
			// currentIdx only advances in OnOpenAnimationCompleted, so with 3 boxes, the click
			// after the third box opens (index 3) requests close.
			if(currentIdx < itemActiveCount)
			{
				// first, update header title
				UpdateTitle();

				// next, clear tap to open msg (for next action)
				UpdateMsg(string.Empty);

				// then transfor to next Gift item
				UpdateGridPosition();
			}
			else
			{
				OnRequestClosePopup();
			}
		}

		void UpdateMsg(string key)
		{
			// An empty key writes empty text directly instead of doing a localization lookup.
			TapToOpenMsgText.text =  string.IsNullOrEmpty(key) ? key : LanguageManager.Instance.GetTextValue(key);
		}

		void UpdateTitle()
		{
			// The header format gets a 1-based position and the total, so the second of three
			// boxes passes 2 and 3.
			HeaderText.text = string.Format(LanguageManager.Instance.GetTextValue(HEADER_KEY_FORMAT), currentIdx + 1, itemActiveCount);
		}

		void OnMoveTweenCompleted()
		{
			list[currentIdx].Open();
			moveTween = null;
		}

		void OnOpenAnimationCompleted()
		{
			UpdateMsg(TAP_TO_CONTINUE_KEY);
			currentIdx++;
		}

		void UpdateGridPosition(bool init = false)
		{
			// total width of all items
			var totalWidth = gridLayout.cellSize.x * list.Count + gridLayout.spacing.x * (list.Count - 1);

			// caculate fit center
			var offset = totalWidth / 2.0f - gridLayout.cellSize.x + (gridLayout.cellSize.x / 2.0f);

			// caculate current item's displace position
			var dest = offset - (currentIdx * (gridLayout.cellSize.x + gridLayout.spacing.x));

			// show first item right away else mover with tween 
			if(init || currentIdx == 0)
			{
				grid.transform.localPosition = new Vector3(dest, 0, 0);

				if (!init)
					OnMoveTweenCompleted();
			}
			else
			{
				// moveTween is set here and cleared only in OnMoveTweenCompleted, and this keeps
				// clicks blocked for the 0.5 second slide.
				moveTween = iTween.MoveTo(grid, iTween.Hash(
					"x", dest,
					"islocal", true,
					"time", 0.5f,
					"oncomplete", new Action(OnMoveTweenCompleted)
				));
			}
		}

		public void ShowPopup(GiftBoxItemData[] datas)
		{
			currentIdx = 0;
			itemActiveCount = datas.Length;
			UpdateTitle();
			UpdateMsg(TAP_TO_OPEN_KEY);
			UpdateGrid(datas);
		}

		#region implement abstract methods 

		/// <summary>
		/// After the grid is filled, the first box is placed without opening, then listeners learn
		/// the popup is ready.
		/// </summary>
		protected override void OnUpdateGridCompleted()
		{
			UpdateGridPosition(true);

			if (OnPopupReadyEvent != null)
				OnPopupReadyEvent ();
		}

		protected override void UpdateItem(GiftBoxItemView item, GiftBoxItemData data)
		{
			item.UpdateItem(data);
		}
			
		protected override void SetItemActive(GiftBoxItemView item, bool flag, int idx)
		{
			item.SetActive(flag);
		}

		/// <summary>
		/// Every box reports its finished opening here, which is what advances currentIdx.
		/// </summary>
		protected override void RegisterEvents(GiftBoxItemView item)
		{
			item.OnOpenAnimationCompletedEvent += OnOpenAnimationCompleted;
		}


		#endregion
	}
}
