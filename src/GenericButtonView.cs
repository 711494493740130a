/*
 * Holds a button's colour, text and callback, plus a view that applies them. On click the view
 * raises OnClickedEvent first, then runs the callback, then drops the data, so a second click
 * without a new setup runs no callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GenericButtonData
{
	public ButtonColor 	color;
	public string 		text;
	public Action 		callback;
}
 
public class GenericButtonView : MonoBehaviour 
{
	public Color[] 	buttonColors;
	public Image 	buttonImage;
	public Button 	button;
	public Text 	buttonText;

	public event Action OnClickedEvent;

	GenericButtonData buttonData;

	void Awake () 
	{
		button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked () 
	{
		if (OnClickedEvent != null)
			OnClickedEvent();

		if (buttonData != null && buttonData.callback != null)
			buttonData.callback();

		buttonData = null;
	}

	public void SetupButton (GenericButtonData data) 
	{
		buttonData = data;
		if (buttonData != null)
		{
			SetText(data.text);
			// The colour enum value indexes buttonColors, so the inspector array needs an entry
			// for each ButtonColor value in use.
			SetColor(buttonColors[ (int)data.color]);
		}
	}

	public void SetText (string text) 
	{
		buttonText.text = text;
	}

	public void SetColor (Color color) 
	{
		buttonImage.color = color;
	}
}
