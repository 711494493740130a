/*
 * Shares a fixed promotional sentence through the share library when its button is clicked.
 */
using BranoVex.Share;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

public class ShareText : MonoBehaviour {
	public Button shareText;
	
	/// <summary>
	/// The text sent on every share.
	/// </summary>
	string text = "Checkout the awesome EatMe game from Calleza Games, super addictive and fun!";

	void Start () {
		shareText.onClick.AddListener(OnClickShareText);
	}
	
	void OnClickShareText () {
		Share.ShareText(text);
	}
	
}
