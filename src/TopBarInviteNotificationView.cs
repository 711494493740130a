/*
 * Top-bar notification for an incoming game invitation. SetData stores the invitation, shows the
 * inviter's name and starts a coroutine. Once a second the coroutine updates the accept button
 * with the seconds left, and it hides the bar when time runs out. Accept and decline raise their
 * events. Show and Hide slide the bar to local y 0 or 80 over half a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using BranoVex.Util;
using SmartLocalization;

public class TopBarInviteNotificationView : MonoBehaviour {
	public event System.Action<long> OnAccept;
	public event System.Action OnDecline;

	public Text InviteText;
	private string InviteString;
	private string AcceptString;
	public Button AcceptButton;
	public Text AcceptButtonText;
	public Button DeclineButton;
	public Transform StartTransform;
	public Transform EndTransform;

	private EatMe.FriendList.GameInvitation data;

	void Awake() {
		InviteString = LanguageManager.Instance.GetTextValue ("Topbar_invite");
		AcceptString = LanguageManager.Instance.GetTextValue ("Topbar_accept");
        AcceptButton.onClick.AddListener(() =>
        {
            if (OnAccept != null) {
				// Passes the inviter's id from the stored invitation, so SetData must have run
				// before the button is used.
				OnAccept(data.PlayerId);
            }
			StopCoroutine(UpdateAcceptButtonLoop());
        });

        DeclineButton.onClick.AddListener(() =>
        {
            if (OnDecline != null) {
                OnDecline();
            }
			StopCoroutine(UpdateAcceptButtonLoop());
        });
    }

	public void SetData(EatMe.FriendList.GameInvitation data) {
        this.data = data;
        InviteText.text = string.Format(InviteString, data.DisplayName);
		StartCoroutine (UpdateAcceptButtonLoop ());
    }

	IEnumerator UpdateAcceptButtonLoop(){
		// Seconds are rounded up, so 2.3 seconds left counts as 3, and the loop ends only once the
		// expiry time is reached.
		int secondsLeft = Mathf.CeilToInt((float) (data.InvitationExpireTime - DateTime.Now).TotalSeconds);
		BranoVex.Util.Debug.LogWarningFormat ("==== Invite Exp time : {0} ", data.InvitationExpireTime);
		while (secondsLeft > 0) {	
			secondsLeft = Mathf.CeilToInt((float) (data.InvitationExpireTime - DateTime.Now).TotalSeconds);
			// The text is set after the wait, using the count taken before it, so the label can
			// trail the clock by up to a second.
			yield return new WaitForSeconds (1);
			AcceptButtonText.text = string.Format (AcceptString, secondsLeft);
		}

		// Reached when the countdown runs out, sliding the bar back to its hidden position.
		HideNotification ();
	}

	public void ShowNotification() {
		// Local y 0 is the shown position, and HideNotification's y 80 is the hidden one.
		iTween.MoveTo (this.gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.linear, "time", 0.5f, "y", 0f));	
	}

	public void HideNotification() {
		iTween.MoveTo (this.gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.linear, "time", 0.5f, "y", 80f));	
	}
}
