/*
 * Provides a bundle of text keys for generic popups and the view that displays one. In Awake the
 * view builds three buttons from a prefab, then it shows a title, a message and up to three
 * buttons. Every button and the close button raise OnRequestClosePopupEvent, so any choice closes
 * the popup, while each button's own callback runs inside GenericButtonView.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.Scripts.Util;

namespace EatMe.UI.Generic
{
   public struct GenericPopupTextKeys
   {
      public readonly string TitleKey;
	  public readonly string MessageKey;
	  public readonly string ButtonKeyOk;
      public readonly string ButtonKeyCancel;
      /// <summary>
      /// Format arguments for the message, taken from the trailing params; this is an empty array
      /// when none are passed.
      /// </summary>
      public readonly object[] MessageParams;


      public GenericPopupTextKeys(
         string titleKey, 
         string messageKey, 
         string buttonKeyOk, 
         string buttonKeyCancel = "Default_Cancel", 
         params object[] textObjects
      )
      {
         TitleKey = titleKey;
         MessageKey = messageKey;
         ButtonKeyOk = buttonKeyOk;
         ButtonKeyCancel = buttonKeyCancel;
         MessageParams = textObjects;
      }
   }
}

public class GenericPopupView : MonoBehaviour, IView 
{
	public Text titleText;
	public Text msgText;
	public Button CloseButton;
	public GameObject ButtonsParent;
	public GenericButtonView ButtonPrefab;

	public event Action OnRequestClosePopupEvent;


	GenericButtonView leftButton;
	GenericButtonView middleButton;
	GenericButtonView rightButton;

	void Awake ()
	{
		// All three buttons are created once here and reused for every popup.
		leftButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);
		middleButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);
		rightButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);

		CloseButton.onClick.AddListener(OnCloseClicked);

		leftButton.OnClickedEvent += OnCloseClicked;
		middleButton.OnClickedEvent += OnCloseClicked;
		rightButton.OnClickedEvent += OnCloseClicked;
	}

	public void DisplayPopup(string title, string msg, GenericButtonData left, GenericButtonData middle = null, GenericButtonData right = null)
	{
		titleText.text = title;
		msgText.text = msg;

		// The left button always stays visible, even if null is passed; SetupButton with null
		// leaves a button's previous text and colour.
		leftButton.SetupButton(left);
		middleButton.SetupButton(middle);
		rightButton.SetupButton(right);
		middleButton.gameObject.SetActive(middle != null);
		rightButton.gameObject.SetActive(right != null);
	}

	private void OnCloseClicked()
	{
		if (OnRequestClosePopupEvent != null)
		{
			OnRequestClosePopupEvent();
		}
	}

}
