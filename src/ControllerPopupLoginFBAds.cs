/*
 * A popup that offers Facebook login for a bonus. If the player is already logged in, it hides
 * itself during Awake. Show fills in the localized texts and records the current UTC time in
 * PlayerPrefs before the popup opens. The login button starts the Facebook connection and hides
 * the popup, while Cancel closes it through PopupManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SmartLocalization;
using BranoVex.Util;
using BranoVex.Auth;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Popup;

public class ControllerPopupLoginFBAds: PopupController<ControllerPopupLoginFBAds>
{
    public Button       ButtonLoginFacebook;
    public Button       ButtonCancel;
    public Text         TextTitle;
    public Text         TextMessage;
    public Text         TextLoginFacebook;

    protected override void Awake()
    {
        // The listeners are attached before base.Awake runs.
        ButtonLoginFacebook.onClick.AddListener(OnRequestLoginFacebook);
        ButtonCancel.onClick.AddListener(Close);

        base.Awake();

        if ( FB.IsLoggedIn )
        {
            Hide();
        }
    }

    protected void Localization()
    {
        // The FB_CONNECT_BONUS value from config is inserted into the localized title at its {0}
        // placeholder.
        TextTitle.text          = string.Format( LanguageManager.Instance.GetTextValue("PopupFBAdsTitle"), MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.FB_CONNECT_BONUS) );
        TextMessage.text        = LanguageManager.Instance.GetTextValue("PopupFBAdsMessage");
        TextLoginFacebook.text  = LanguageManager.Instance.GetTextValue("PopupFBAdsLogin");
    }

    public override void Show()
    {
        Localization();

        // The time is stored as DateTime ticks, 100-nanosecond units, written as a decimal string.
        PlayerPrefs.SetString( "LAST_FB_ADS_DATE", DateTime.UtcNow.Ticks.ToString() );

        base.Show();
    }

    private void OnRequestLoginFacebook()
    {
        MonoSingleton<LoginService>.Instance.ConnectToFacebook(false);
       
        Hide();
    }

    private void Close()
    {
        MonoSingleton<PopupManager>.Instance.Close<ControllerPopupLoginFBAds>();
    }
}
