/*
 * View for searching a player by id, switching between a search group and a found group. The typed
 * id is buffered when editing ends and passed out on search, after which the input is cleared. The
 * controller answers by calling one of three setup methods. Headers, footers and the invite texts
 * are localized once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Packets;

public class SearchByIdPopupView : MonoBehaviour, IView {
	public event Action<string> OnSearchButtonClicked;
	public event Action OnInviteFriend;
	public event Action OnCloseRequest;

	public Text Heading;
	public Text EnterIdText;
	public InputField IdInput;
	public Button SearchButton;
	public Text InviteText;
	public Text InviteBtnText;
	public Button InviteButton;
	public Button CloseButton;

	/// <summary>
	/// Holds the last text the input's end-edit event submitted, and is cleared after each search.
	/// </summary>
	private string IdString = string.Empty;
	private string InviteString;

	public GameObject SearchGroup;
	public GameObject FriendFoundGroup;

	private string findFriendHeader;
	private string friendFoundHeader;

	private string invalidIdHeader;

	private string findFriendFooter;
	private string invalidIdFooter;

	private long playerId;

	void Awake() {
		Localisation ();
		SearchButton.onClick.AddListener (SearchButtonClicked);
		InviteButton.onClick.AddListener (InviteButtonClicked);
		CloseButton.onClick.AddListener (CloseButtonClicked);
		// The id is captured when editing finishes, not read from the field at click time.
		IdInput.onEndEdit.AddListener(UpdateIdString);
	}

	private void Localisation() {
		findFriendHeader = LanguageManager.Instance.GetTextValue("SearchById_FindFriendHeader");
		friendFoundHeader = LanguageManager.Instance.GetTextValue("SearchById_FoundFriendHeader");
		invalidIdHeader = LanguageManager.Instance.GetTextValue("SearchById_InvalidIdHeader");
		findFriendFooter = LanguageManager.Instance.GetTextValue("SearchById_FindFriendFooter");
		invalidIdFooter = LanguageManager.Instance.GetTextValue("SearchById_InvalidIdFooter");
		InviteString = LanguageManager.Instance.GetTextValue("SearchById_InviteString");
        InviteBtnText.text = LanguageManager.Instance.GetTextValue("SearchById_InviteButton");
	}

	private void UpdateIdString(string id) {
		IdString = id;
	}

	private void SearchButtonClicked() {
		// Raised without a null check, so the controller must subscribe before the button is used.
		OnSearchButtonClicked (IdString);
		IdString = string.Empty;
		IdInput.text = string.Empty;
	}

	private void InviteButtonClicked() {
		// Raises invite first and then close, so the popup closes after the invitation is sent.
		OnInviteFriend ();
		OnCloseRequest ();
	}

	private void CloseButtonClicked() {
		OnCloseRequest ();
	}

	public void SetUpSearchFriend() {
		SearchGroup.SetActive (true);
		FriendFoundGroup.SetActive (false);
		Heading.text = findFriendHeader;
		EnterIdText.text = findFriendFooter;
	}

	public void SetDataForFriendFound(EMPublicPlayerInfoPD playerInfo) {
		SearchGroup.SetActive (false);
		FriendFoundGroup.SetActive (true);
		Heading.text = friendFoundHeader;
		// The invite format takes the found player's display name.
		InviteText.text = string.Format (InviteString, playerInfo.displayName);
	}
		
	/// <summary>
	/// Returns to the search group but with the invalid-id header and footer, keeping the found
	/// group hidden.
	/// </summary>
	public void SetDataForInvalidId() {
		SearchGroup.SetActive (true);
		FriendFoundGroup.SetActive (false);
		Heading.text = invalidIdHeader;
		EnterIdText.text = invalidIdFooter;
	}
}
