/*
 * Takes a screenshot when the share button is clicked and passes it, with a title, to the share
 * library.
 */
using BranoVex.Share;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

public class ShareImage : MonoBehaviour {
	public Button shareButton;
	
	void Start () {
		shareButton.onClick.AddListener(OnClickShareImage);
	}
	
	void OnClickShareImage () {
		Share.ShareImage(ScreenShot.TakeScreenShot(), "Test Image");
	}
	
}
