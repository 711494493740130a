/*
 * View for the post-battle invite popup. Awake loads the localized texts and forwards the invite
 * and close buttons as events. SetData shows the friend's display name and activity.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;
using BranoVex.Util;
using EatMe.FriendList;

public class PostBattleInvitePopupView : MonoBehaviour, IView {
	public event System.Action OnInviteFriend;
	public event System.Action OnRequestCloseEvent;

	public Text Heading;
	public Text InviteText;
	public Text ActivityText;
	public Text ContentText1;
	public Text ContentText2;
	public Text ContentText3;
	public Button InviteButton;
	public Button CloseButton;

	private string inviteString;
    private long playerID;

    void Awake() {
		Localization ();
        InviteButton.onClick.AddListener(() =>
        {
            // The null check makes a click with no subscriber do nothing.
            if (OnInviteFriend != null) {
                OnInviteFriend();
            }
        });

        CloseButton.onClick.AddListener(() =>
        {
            if (OnRequestCloseEvent != null) {
                OnRequestCloseEvent();
            }
        });
    }

	private void Localization() {
		// The invite format is only the bare placeholder, so the invite text is exactly the
		// display name.
		inviteString = ("{0}");
		Heading.text = LanguageManager.Instance.GetTextValue ("PostBattle_heading");
		ContentText1.text = LanguageManager.Instance.GetTextValue ("PostBattle_benefit1");
		ContentText2.text = LanguageManager.Instance.GetTextValue ("PostBattle_benefit2");
		ContentText3.text = LanguageManager.Instance.GetTextValue ("PostBattle_benefit3");
	}

	public void SetData(IPotentialFriendData friendData) {
		InviteText.text = string.Format (inviteString, friendData.DisplayName);
		// The activity is shown by its enum name. For leaderboard entries this is always NONE.
		ActivityText.text = friendData.Activity.ToString();
	}
}
