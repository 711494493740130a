/*
 * Pulses the no-wifi icon's opacity every frame between 0.4 and 1, following the absolute sine of
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;

public class DisconnectPopupView : MonoBehaviour, IView {

	public Image NoWifiIcon;
	public CanvasGroup NoWifiIconGroup;

	void Update () 
	{
		NoWifiIconGroup.alpha = Mathf.Lerp(0.4f, 1, Mathf.Abs(Mathf.Sin(Time.time * 3)));
	}
}
