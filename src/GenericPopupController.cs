/*
 * Shows the generic popup either as a one-button message or as a yes/no question, filling empty
 * button labels with the localized OK, Yes and No texts. Both paths go through ShowPopup, which
 * fills the view before showing it. Any button or the close button hides the popup through the
 * view's close event.
 */
using EatMe.UI.Generic;
using BranoVex.Util;
using SmartLocalization;

public class GenericPopupController : PopupViewController<GenericPopupController, GenericPopupView>
{

	protected override void Awake()
	{
		base.Awake();
		View.OnRequestClosePopupEvent += OnRequestClosePopup;
	}

	public void ShowMessage(string title, string msg, string ok = "", System.Action action = null)
	{
		var yesButton = new GenericButtonData{
			color       = ButtonColor.GREEN,
			text        = string.IsNullOrEmpty(ok) ?  LanguageManager.Instance.GetTextValue("OK") : ok,
			callback    = action};

		// Only the green left button is used; the middle and right buttons stay hidden because
		// null is passed for them.
		ShowPopup(title, msg, yesButton, null, null);
	}

	public void ShowQuestion(string title, string msg, string yes = "", string no = "", System.Action yesCallback = null, System.Action noCallback = null)
	{
		string titleClosure = title;
		string msgClosure = msg;
		
		var yesButton = new GenericButtonData{
			color       = ButtonColor.GREEN,
			text        = string.IsNullOrEmpty(yes) ?  LanguageManager.Instance.GetTextValue("Yes") : yes,
			callback    = yesCallback};
		
		var noButton = new GenericButtonData{
			color       = ButtonColor.RED,
			text        = string.IsNullOrEmpty(no) ? LanguageManager.Instance.GetTextValue("No") : no,
			callback    = noCallback};

		ShowPopup(titleClosure, msgClosure, yesButton, noButton, null);
	}

	public void ShowPopup(string title, string msg, GenericButtonData left, GenericButtonData middle, GenericButtonData right)
	{
		View.DisplayPopup(title, msg, left, middle, right);
		Show();
	}

	void OnRequestClosePopup()
	{
		Hide();
	}

}
