/*
 * Shows an invite reward popup with either a gold chest or a shell bucket. The reward text is
 * filled from localized format strings loaded once in Awake. The claim button raises
 * RequestToOpenChest.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using SmartLocalization;
using BranoVex.Util;

public class InviteRewardPopupView : MonoBehaviour, IView {


	public Text RewardText;
	public Text ButtonText;
	public Button ClaimButton;
	public GameObject GoldChest;
	public GameObject ShellBucket;
    public event Action RequestToOpenChest;
    private string goldRewardString ;
    private string shellRewardString ;


    private void Awake() {
        Localisation();
        ClaimButton.onClick.AddListener(ClaimButtonClicked);
    }

    private void Localisation() {
        goldRewardString = LanguageManager.Instance.GetTextValue("InviteReward_GoldText");
        shellRewardString = LanguageManager.Instance.GetTextValue("InviteReward_ShellText");
        ButtonText.text = LanguageManager.Instance.GetTextValue("InviteReward_Tap");
    }

	private void ClaimButtonClicked() {
		// Raised without a null check, so a subscriber must be attached before the button can be
		// clicked.
		RequestToOpenChest();
	}


    public void UpdateGoldRewardText(int count) {
        GoldChest.SetActive (true);
        ShellBucket.SetActive (false);
		// The gold count fills the format and is also passed to the plural helper, which picks the
		// wording for that count.
		RewardText.text = StringUtil.GetPluralString (string.Format (goldRewardString, count), (float)count);
	}

    public void UpdateShellRewardText(int shells, int noOfFriends) {
        GoldChest.SetActive (false);
        ShellBucket.SetActive (true);
        // The shell format takes two placeholders: the shell count, then the number of friends.
        RewardText.text = string.Format(shellRewardString, shells, noOfFriends);
    }

}
