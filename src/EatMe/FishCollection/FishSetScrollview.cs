using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.CustomScrollview;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EatMe.FishCollection
{
	/// <summary>
	/// Endless horizontal carousel of the fish set cards under myGrid. Cards are laid out in their
	/// sibling order around the centre and wrap around, so the last card sits left of the first;
	/// cards fade out towards the edges. A drag moves the row, and letting go snaps the nearest
	/// card to the centre. The same fish may have two cards, so the ids reported are fish ids.
	/// </summary>
	public class FishSetScrollview : MonoBehaviour, ICustomScrollview
	{
		public RectTransform myGrid;
		public float itemSpacing = 320f;
		/// <summary>
		/// Cards this many places or more from the centre are fully transparent.
		/// </summary>
		public float fadeOutDistance = 2.5f;
		public float snapTimeInSec = 0.3f;

		public event Action<int> OnCenterItemUpdatedEvent;
		public event Action OnCenterItemMoveTweenCompletedEvent;

		List<IFishSetView> items = new List<IFishSetView>();

		/// <summary>
		/// Row position in cards: card i is centred when position equals i (modulo the count).
		/// </summary>
		float position;
		float snapFrom;
		float snapTo;
		float snapTimer;
		bool isSnapping;
		bool isDragging;
		int centerItemIndex = -1;
		int lastReportedCenterId = -1;

		/// <summary>
		/// Fish id of the centred card, -1 while it shows no fish.
		/// </summary>
		public int CenterItemId
		{
			get { return centerItemIndex < 0 ? -1 : items[centerItemIndex].ItemId; }
		}

		public IFishSetView CenterFishSetView
		{
			get { return centerItemIndex < 0 ? null : items[centerItemIndex]; }
		}

		/// <summary>
		/// Takes the cards now under myGrid and centres the first one.
		/// </summary>
		public void InitScrollview()
		{
			items = myGrid.GetComponentsInChildren<IFishSetView>(true).ToList();
			isSnapping = false;
			isDragging = false;
			position = 0f;
			centerItemIndex = -1;
			lastReportedCenterId = -1;
			UpdateItems();
		}

		/// <summary>
		/// Card i shows set i, repeating the sets when there are more cards than sets.
		/// </summary>
		public void UpdateScrollviewItems(FishSet[] fishSets)
		{
			if (fishSets.Length == 0)
			{
				return;
			}

			for (int i = 0; i < items.Count; i++)
			{
				items[i].UpdateFishSetController(fishSets[i % fishSets.Length]);
			}
			UpdateItems();
		}

		/// <summary>
		/// Snaps to the nearest card of that fish; unknown ids are ignored.
		/// </summary>
		public void SelectItemById(int fishId)
		{
			int nearest = -1;
			float nearestDistance = float.MaxValue;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].ItemId == fishId && Mathf.Abs(WrappedOffset(i)) < nearestDistance)
				{
					nearest = i;
					nearestDistance = Mathf.Abs(WrappedOffset(i));
				}
			}

			if (nearest >= 0)
			{
				SelectItem(nearest);
			}
		}

		public void SelectItem(int idx)
		{
			if (items.Count == 0)
			{
				return;
			}
			// The shortest way round: with 14 cards at position 13, card 0 is one step right.
			SnapTo(position + WrappedOffset(idx));
		}

		public void SelectNextItem()
		{
			SnapTo(Mathf.Round(position) + 1);
		}

		public void SelectPrevItem()
		{
			SnapTo(Mathf.Round(position) - 1);
		}

		public void SetActive(bool flag)
		{
			gameObject.SetActive(flag);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Holding the row stops a snap in progress.
			isSnapping = false;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!isDragging)
			{
				SnapTo(Mathf.Round(position));
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			isDragging = true;
			isSnapping = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Dragging right brings the cards on the left towards the centre.
			position -= eventData.delta.x / itemSpacing;
			UpdateItems();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			isDragging = false;
			SnapTo(Mathf.Round(position));
		}

		void Update()
		{
			if (!isSnapping)
			{
				return;
			}

			snapTimer += Time.deltaTime;
			float t = snapTimeInSec > 0f ? Mathf.Clamp01(snapTimer / snapTimeInSec) : 1f;
			// Ease out: fast at first, settling on the target.
			position = Mathf.Lerp(snapFrom, snapTo, 1f - (1f - t) * (1f - t));

			if (t >= 1f)
			{
				isSnapping = false;
				position = items.Count > 0 ? Mathf.Repeat(snapTo, items.Count) : 0f;
			}

			UpdateItems();

			if (!isSnapping && OnCenterItemMoveTweenCompletedEvent != null)
			{
				OnCenterItemMoveTweenCompletedEvent();
			}
		}

		void SnapTo(float target)
		{
			snapFrom = position;
			snapTo = target;
			snapTimer = 0f;
			isSnapping = true;
			// The centre card is known at once; listeners need not wait for the move to end.
			int count = items.Count;
			if (count > 0)
			{
				UpdateCenterItem((int)Mathf.Repeat(Mathf.Round(target), count));
			}
		}

		/// <summary>
		/// Signed distance in cards from the centre to card i, the short way round.
		/// </summary>
		float WrappedOffset(int i)
		{
			int count = items.Count;
			return Mathf.Repeat(i - position + count / 2f, count) - count / 2f;
		}

		void UpdateItems()
		{
			int count = items.Count;
			if (count == 0)
			{
				return;
			}

			for (int i = 0; i < count; i++)
			{
				float offset = WrappedOffset(i);
				var itemTransform = ((Component)items[i]).transform;
				itemTransform.localPosition = new Vector3(offset * itemSpacing, 0f, 0f);
				items[i].Alpha = Mathf.Clamp01(fadeOutDistance - Mathf.Abs(offset));
			}

			if (!isSnapping)
			{
				UpdateCenterItem((int)Mathf.Repeat(Mathf.Round(position), count));
			}
		}

		/// <summary>
		/// Reports the centred fish whenever it changes, including the first time a card with a fish
		/// is centred.
		/// </summary>
		void UpdateCenterItem(int index)
		{
			centerItemIndex = index;
			int centerId = CenterItemId;
			if (centerId >= 0 && centerId != lastReportedCenterId)
			{
				lastReportedCenterId = centerId;
				if (OnCenterItemUpdatedEvent != null)
				{
					OnCenterItemUpdatedEvent(centerId);
				}
			}
		}
	}
}
