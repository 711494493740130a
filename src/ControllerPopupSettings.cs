/*
 * Drives the settings popup. Each ShowSettings reads stored player preferences, login state and
 * the ad interval config and pushes them into the view. Each setter called from the view writes
 * one preference back through ConfigService and usually plays the tap sound. The volume setters
 * also set a flag, so OnCloseSettings sends one analytics event per changed slider before hiding.
 * Support, rate, restore and share actions hand off to other services. Support builds a mailto
 * link holding device and player details, and share hides the popup before capturing the screen.
 */
using BranoVex.Share;
using BranoVex.RateUs;
using UnityEngine;
using System.Text;
using BranoVex.Util.Extension;
using BranoVex.Util;
using BranoVex.Network;
using EatMe.Analytics;
using BranoVex.Audio;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using EatMe.Auth;
using EatMe.Config;
using EatMe.Movement;
using EatMe.UI.Game;
using BranoVex.Auth;
using BranoVex.InAppPurchase;
using EatMe.Util;
using Calleza.Enums;
using EatMe.UI.Generic;
using BranoVex.Util.TaskManager;
using Facebook.Unity;

public class ControllerPopupSettings : PopupViewController<ControllerPopupSettings, SettingsView>, IPopupController
{
    /// <summary>
    /// Labels for the diagnostic values in the support email body; EmailSupport writes each one as
    /// "label value" on its own line.
    /// </summary>
    private const string DEVICE_NAME = "Device Name:";
    private const string DEVICE_ID = "Device Id:";
    private const string PLAYER_ID = "Player Id:";
    private const string DEVICE_MODEL = "Device Model:";

    private const string SUBJECT = "Calleza Eat Me! Support";
    private const string TEXT = "";
    /// <summary>
    /// These markers bracket the diagnostic lines that EmailSupport appends after three blank
    /// lines.
    /// </summary>
    private const string START_DO_NOT_MODIFY = "==== DO NOT MODIFY BELOW =======";
    private const string END_DO_NOT_MODIFY = "================================";

    /// <summary>
    /// The volume setters set these flags and OnCloseSettings clears them, so analytics gets at
    /// most one event per slider per close rather than one per slider step.
    /// </summary>
    private bool musicChanged = false;
    private bool soundFxChanged = false;


    EatMe.UI.Generic.GenericPopupTextKeys FB_LOGOUT_KEY = new GenericPopupTextKeys("GenericPopup_FBLoggedOutTitle", "GenericPopup_FBLoggedOutMessage", "Button_Ok", "Default_Cancel");


    string DeviceName
    {
        get
        {
            return SystemInfo.deviceName;
        }
    }

    string DeviceModel
    {
        get
        {
            return SystemInfo.deviceModel;
        }
    }

    string DeviceId
    {
        get
        {
            return Server.INSTANCE.AuthServer.GetDeviceId();
        }
    }

    /// <summary>
    /// True unless the configured ad event interval is exactly -1; when it is false,
    /// SwitchRestorepurchase turns the restore-purchase option off in the view.
    /// </summary>
    bool IsAdsEnabled
    {
        get
        {
            return !(MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.SHOW_AD_EVENT_INTERVAL_SECONDS) == -1);
        }
    }

    /// <summary>
    /// Subscriptions are added once per instance. A social-network connection updates the social
    /// login state in the view. Every successful auth refreshes the Facebook state, but only toward
    /// logged in, because this handler never passes false.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        MonoSingleton<LoginService>.Instance.OnConnectedToSocialNetwork += OnConnectedToSocialNetwork;
        View.SetEveryplaySupported(Singleton<EveryplayService>.Instance.IsSupported);

        Server.INSTANCE.AuthServer.OnAuthSuccess += delegate
        {
            if (MonoSingleton<LoginService>.Instance.IsLoggedInToFacebook)
            {
                OnFacebookConnected(true);
            }
        };
    }

    /// <summary>
    /// The view is refreshed from stored preferences and login state on every show, after
    /// base.Show, so values changed since the last opening appear. The server-change panel is shown
    /// only when that service is enabled.
    /// </summary>
    public void ShowSettings()
    {
        base.Show();

        UpdatePlayerProfileData();
        UpdateVolumeAndControls();
        OnFacebookConnected(MonoSingleton<LoginService>.Instance.ConnectedToFacebook);

        SwitchRestorepurchase();

        if (ChangeServerService.IsEnabled)
        {
            Singleton<ChangeServerService>.Instance.Show(true);
        }
    }

    /// <summary>
    /// OnCloseSettings and OnShare both call this. It sends no volume analytics itself, so closing
    /// through OnShare leaves the change flags set until the next OnCloseSettings.
    /// </summary>
    public void HideSettings()
    {
        base.Hide();

        if (ChangeServerService.IsEnabled)
        {
            Singleton<ChangeServerService>.Instance.Show(false);
        }
    }

    public void SetEveryplayFaceCam(bool enable)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE, enable);
        Singleton<EveryplayService>.Instance.FaceCamEnable(enable);
    }

    /// <summary>
    /// These setters only persist the choice and play the tap sound. The view is not updated here;
    /// it picks the value up again through UpdateVolumeAndControls on the next ShowSettings.
    /// </summary>
    public void SetMovementControls(MovementType control)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, control);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    public void SetAlwaysMove(bool isOn)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_ALWAYS_MOVE, isOn);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    public void SetVibration(bool isOn)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_VIBRATION, isOn);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    private void UpdatePlayerProfileData()
    {
        View.SetPlayerId(GameDataContainer.PlayerData.PlayerId);
    }

    public void SetControlUI(ButtonPositionType uiType)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_BUTTON_POSITION, uiType);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    //Volumes
    public void SetMusicVolume(float volume)
    {
        // The value is saved and also applied to the live audio service at once, so a slider
        // change is heard immediately; the flag defers the analytics event until close.
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_MUSIC_VOLUME, volume);
        MonoSingleton<AudioService>.Instance.SetVolumeBG(volume);

        musicChanged = true;
    }

    public void SetSoundFXVolume(float volume)
    {
        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DEFAULT_SOUND_VOLUME, volume);
        MonoSingleton<AudioService>.Instance.SetVolumeSFX(volume);

        soundFxChanged = true;
    }

    //Auth
    public void LoginToMobileSocialNetwork()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);

        MonoSingleton<LoginService>.Instance.LoginToSocialPlatform();
    }

    public void LoginToFacebook()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);

        // The toggle follows the Facebook SDK's own login state, not LoginService. When logged in,
        // this button disconnects; otherwise it starts a login and records the attempt in
        // analytics.
        if (FB.IsLoggedIn)
        {
            MonoSingleton<LoginService>.Instance.DisconnectFacebook();
        }
        else
        {
            MonoSingleton<LoginService>.Instance.LoginToFacebook();
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.ATTEMPT_CONNECT_FB_FROM_LOBBY);
        }
    }

    public void ConnectToFacebook()
    {
        MonoSingleton<LoginService>.Instance.ConnectToFacebook(true);
    }

    //InAppPurchase 
    public void RestorePurchases()
    {
        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.RESTORE_PURCHASES);
        MonoSingleton<ServiceIAP>.Instance.RestorePurchases();
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    //Support 
    public void OnRateUs()
    {
        Singleton<ServiceRateUs>.Instance.RateUs();
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    public void OnOpenSupport()
    {
        Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.CONTACT_SUPPORT);
        EmailSupport(GameDataContainer.PlayerData.PlayerId);
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);
    }

    public void OnCloseSettings()
    {
        MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.ButtonTap, false);

        // Example: dragging the music slider from 0.2 to 0.8 calls SetMusicVolume many times but
        // sends only one event here, carrying 0.8 read back from the stored preference.
        if (musicChanged)
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.MUSIC_VOLUME_STATE_UPDATED, MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME));
            musicChanged = false;
        }

        // Sends the stored sound volume the same way, then clears the flag so a later close
        // without changes sends nothing.
        if (soundFxChanged)
        {
            Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.MUSIC_VOLUME_STATE_UPDATED, MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));
            soundFxChanged = false;
        }

        HideSettings();
    }

    /// <summary>
    /// Builds a plain-text body: three blank lines, the start marker, then device id, player id,
    /// device name and device model each on its own line, then the end marker. playerId is 0 when
    /// omitted; OnOpenSupport always passes the current one.
    /// </summary>
    private void EmailSupport(long playerId = 0)
    {
        string text = new StringBuilder().Append(TEXT)
                          .AppendLine()
                          .AppendLine()
                          .AppendLine()
                          .Append(START_DO_NOT_MODIFY)
                          .AppendLine()
                          .AppendFormat("{0} {1}", DEVICE_ID, DeviceId)
                          .AppendLine()
                          .AppendFormat("{0} {1}", PLAYER_ID, playerId)
                          .AppendLine()
                          .AppendFormat("{0} {1}", DEVICE_NAME, DeviceName)
                          .AppendLine()
                          .AppendFormat("{0} {1}", DEVICE_MODEL, DeviceModel)
                          .AppendLine()
                          .Append(END_DO_NOT_MODIFY)
                          .ToString();

        Email(text);
    }

    private void Email(string body)
    {
        // Subject and body are URL-escaped so spaces, line breaks and '&' survive inside the
        // mailto query; the address from SupportConfig goes in unescaped.
        string email = MonoSingleton<ConfigService>.Instance.SupportConfig.EmailAddress;
        string subject = BranoVex.Util.Extension.ExtString.EscapeURL(SUBJECT);
        string escapedBody = BranoVex.Util.Extension.ExtString.EscapeURL(body);
        string url = new StringBuilder().AppendFormat("mailto:{0}?subject={1}&body={2}", email, subject, escapedBody).ToString();

        Application.OpenURL(url);
    }

    /// <summary>
    /// Reads every setting the view shows from ConfigService, using the typed getters so enum
    /// preferences come back as MovementType and ButtonPositionType.
    /// </summary>
    private void UpdateVolumeAndControls()
    {
        View.SetVolumeLevel(MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_MUSIC_VOLUME),
                            MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME));

        View.SetControlType(MonoSingleton<ConfigService>.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS));
        View.SetAlwaysMoveOn(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE));
        View.SetButtonPosition(MonoSingleton<ConfigService>.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION));
        View.SetVibration(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_VIBRATION));
        View.SetEveryplayFaceCam(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE));
    }

    private void OnFacebookConnected(bool isLoggedIn)
    {
        View.OnFacebookLoggedIn(isLoggedIn);
    }

    private void OnConnectedToSocialNetwork()
    {
        View.OnSocialLoggedIn(MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService);
    }

    /// <summary>
    /// This only turns the option off; nothing here turns it back on if the interval later changes.
    /// </summary>
    private void SwitchRestorepurchase()
    {
        if (!IsAdsEnabled)
        {
            View.SwitchRestorePurchaseOff();
        }
    }

    /// <summary>
    /// The popup is hidden first, and the capture is queued through the task manager with 100
    /// instead of running now, so the screenshot is taken after the hide call.
    /// </summary>
    public void OnShare() 
    {
        HideSettings();

        MonoSingleton<UnityTaskManager>.Instance.AddTask(StartShareImage, 100);

    }

    private void StartShareImage()
    {
        // Copies the whole screen from the current render target into an RGB texture without
        // mipmaps. ReadPixels fills the texture and Apply uploads it, then the PNG bytes and a
        // fixed message go to Share.ShareImage.
        Texture2D snapShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        snapShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        snapShot.Apply();

        Share.ShareImage(snapShot.EncodeToPNG(), "Come to eat me! https://app.adjust.com/q9tybo");
    }
}
