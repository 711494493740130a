/*
 * Shows one incoming friend request as a row. SetData fills the name and activity, stores the
 * player id and shows the accept and reject buttons. Accept or reject raises its event with that
 * id, then swaps both buttons for a colored result label. The profile button raises its event and
 * leaves the row unchanged.
 */
using System;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BranoVex.Util;
using EatMe.Scripts.Util;


namespace EatMe.FriendList
{
	public class FriendRequestObject : MonoBehaviour
	{
		public Text Name;
		public Text Activity;
		public Text ActionSelected;
		public Button AcceptButton;
		public Button RejectButton;
		public Button ProfileRequestButton;
		public Image backGround;
		public Color oddColor;
		public Color evenColor;

		public event Action<long> OnAcceptFriendRequest;
		public event Action<long> OnRejectFriendRequest;
		public event Action<long> OnRequestProfilePopup;

		private long playerId;
		private string acceptString;
		private string declineString;

		void Awake()
		{
			AcceptButton.onClick.AddListener(AcceptButtonClicked);
			RejectButton.onClick.AddListener(RejectButtonClicked);
			ProfileRequestButton.onClick.AddListener(RequestProfilePopup);
			acceptString = LanguageManager.Instance.GetTextValue("Friend_accept");
			declineString = LanguageManager.Instance.GetTextValue("Friend_decline");
		}

		void AcceptButtonClicked()
		{
			// The event is raised before the row changes, so subscribers run while the buttons are
			// still visible.
			if(OnAcceptFriendRequest != null)
				OnAcceptFriendRequest(playerId);

			OnActionSelected(true);
		}

		void RejectButtonClicked()
		{
			if(OnRejectFriendRequest != null)
				OnRejectFriendRequest(playerId);

			OnActionSelected(false);
		}

		void RequestProfilePopup()
		{
			if(OnRequestProfilePopup != null)
				OnRequestProfilePopup(playerId);
		}

		/// <summary>
		/// Hiding both buttons lets a row answer only once until SetData shows them again.
		/// </summary>
		void OnActionSelected(bool isAccepted)
		{
			AcceptButton.gameObject.SetActive(false);
			RejectButton.gameObject.SetActive(false);
			ActionSelected.gameObject.SetActive(true);
			ActionSelected.text = isAccepted ? acceptString : declineString;
			ActionSelected.color = isAccepted ? Color.green : Color.red;
		}

		public void SetData(FriendDataBasePD data)
		{
			AcceptButton.gameObject.SetActive(true);
			RejectButton.gameObject.SetActive(true);
			ActionSelected.gameObject.SetActive(false);
			// Background alternates by sibling index: even indices use evenColor and odd indices
			// use oddColor.
			backGround.color  = ((this.transform.GetSiblingIndex () % 2 == 0) ? evenColor : oddColor);;
			Name.text = data.displayName;
			playerId = data.id;
			// Shows the enum member name, which is NONE unless a subclass of FriendDataBasePD
			// overrides Activity.
			Activity.text = data.Activity.ToString();
		}
	}
}
