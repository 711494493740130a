/*
 * Drives the settings popup: it localises labels, shows stored settings on volume sliders and on
 * paired on/off toggles, and forwards each user change to ControllerPopupSettings through
 * PopupController. The controller pushes state back in through the public Set* methods and reports
 * login results through OnFacebookLoggedIn and OnSocialLoggedIn, which refresh the account
 * section. Awake sets group visibility, loads the player ID format and wires the close buttons.
 * Start wires the toggle and slider listeners and fills the texts. Unity UI raises onValueChanged
 * when isOn or value is assigned from code, so Set* calls made after Start also run the handlers,
 * which forward the value to the controller again.
 */
using System.Diagnostics.CodeAnalysis;
using EatMe;
using EatMe.Config;
using EatMe.Movement;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using BranoVex.Auth;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class SettingsView : MonoBehaviour, IView
{
    public RectTransform BGImage;
    public Button CloseButton;
    public Button MaskUI;
    public Slider SliderMusic;
    public Slider SliderSound;
    public GameObject ControlGroup;
    public GameObject ControlUIGroup;
    public GameObject MoveGroup;
    public GameObject VibrateGroup;
    public GameObject EveryPlayGroup;
    public Toggle ToggleJoystick;
    public Toggle ToggleTapToMove;
    public Toggle ToggleLeftHanded;
    public Toggle ToggleRightHanded;
    public Toggle ToggleAlwaysMoveOn;
    public Toggle ToggleAlwaysMoveOff;
    public Toggle ToggleVibrateOn;
    public Toggle ToggleVibrateOff;
    public Toggle ToggleEveryplayFaceCamOn;
    public Toggle ToggleEveryplayFaceCamOff;
    public Text VersionText;
    public Text PlayerIDText;
    public Text MusicText;
    public Text SoundText;
    public Text AlwaysMoveText;
    public Text VibrateText;
    public Text RestoreText;
    public Text SupportText;
    public Text JoystickText;
    public Text TapToMoveText;
    public Text ControlsText;
    public Text ButtonPositionText;
    public Text LeftText;
    public Text RightText;
    public Text EveryplayFaceCamText;
    public Image socialImage;
    public Sprite gameCenterIcon;
    public Sprite googlePlayIcon;
    public Text socialText;
    public Text AccountLinkText;
    public Text AccountNameText;
    public Image AccountSocialButtonImage;
    public Text AccountSocialButtonText;
    public Text FacebookButtonText;
    public GameObject AccountButtonGroup;
    public GameObject SocialLoginObject;
    public Button FacebookLoginObject;
    public GameObject RestorePurchaseObject;
    public GameObject ShareObject;
    public GameObject RateUsObject;

    private string playerIdString;
    private string accountLinkedString;
    private string accountNotLinkedString;
    private string socialString;
    private string fbString;

    private bool isDeviceBuild
    {
        get
        {
            // Returns true, so every group gated on it in SetupUI and SwitchRestorePurchaseOff is
            // shown.
            return true;
        }
    }

    void Awake()
    {
        // Runs before the listeners and texts are set up, so the device-only groups already have
        // their visibility when Start runs.
        SetupUI();
        // Kept as a format string, not shown directly; SetPlayerId fills in {0}. Loaded here, not
        // in Start, because the popup's first ShowSettings calls SetPlayerId before Start runs.
        playerIdString = GetTextValue("GenericSetting_PlayerId");
        CloseButton.onClick.AddListener(OnCloseSettings);
        MaskUI.onClick.AddListener(OnCloseSettings);
    }

    void Start()
    {
        SetupClickHandlers();

        socialImage.sprite = googlePlayIcon;
        socialText.text = "Game Service";

        AccountSocialButtonImage.sprite = googlePlayIcon;

        SocialLoginObject.SetActive(false);

        // UpdateAccountLinkedUI shows these two labels as the account name, so they must be loaded
        // before the call at the end of Start.
        socialString = GetTextValue("GooglePlay");
        fbString = GetTextValue("GenericSetting_Facebook");
        socialText.text = socialString;
        AccountSocialButtonText.text =
            string.Format(LanguageManager.Instance.GetTextValue("Friend_SocialConnect"), socialString);
        // The Facebook button label depends on the game-service login; OnSocialLoggedIn repeats
        // the same choice.
        FacebookButtonText.text = MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService
            ? LanguageManager.Instance.GetTextValue("Friend_Connect")
            : LanguageManager.Instance.GetTextValue("Friend_FacebookConnect");

        // Shows the localised version label, a space, then the client version string from the auth
        // config.
        VersionText.text = GetTextValue("GenericSetting_Version") + " " +
                           MonoSingleton<ConfigService>.Instance.Config.AuthConfig.ClientVersionStr;
        MusicText.text = GetTextValue("GenericSetting_Music");
        SoundText.text = GetTextValue("GenericSetting_Sound");
        AlwaysMoveText.text = GetTextValue("GenericSetting_AlwaysMove");
        VibrateText.text = GetTextValue("GenericSetting_Vibrate");
        RestoreText.text = GetTextValue("GenericSetting_Restore");
        SupportText.text = GetTextValue("GenericSetting_Support");
        JoystickText.text = GetTextValue("GenericSetting_Joystick");
        TapToMoveText.text = GetTextValue("GenericSetting_TapToMove");
        ControlsText.text = GetTextValue("GenericSetting_Controls");
        ButtonPositionText.text = GetTextValue("GenericSetting_ButtonPosition");
        LeftText.text = GetTextValue("GenericSetting_Left");
        RightText.text = GetTextValue("GenericSetting_Right");
        EveryplayFaceCamText.text = GetTextValue("GenericSetting_EveryplayFaceCam");

        UpdateAccountLinkedUI();
    }

    private string GetTextValue(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    public void SetPlayerId(long id)
    {
        // Fills {0} of the format loaded in Awake with the numeric ID.
        PlayerIDText.text = string.Format(playerIdString, id);
    }

    /// <summary>
    /// The listeners are only added here in Start, so toggles and sliders set before Start do not
    /// reach the controller.
    /// </summary>
    private void SetupClickHandlers()
    {
        ToggleJoystick.onValueChanged.AddListener(OnToggleJoystick);
        ToggleTapToMove.onValueChanged.AddListener(OnToggleTapToMove);
        ToggleLeftHanded.onValueChanged.AddListener(OnToggleLeftHandedControl);
        ToggleRightHanded.onValueChanged.AddListener(OnToggleRightHandedControl);
        ToggleAlwaysMoveOn.onValueChanged.AddListener(OnToggleAlwaysMoveOn);
        ToggleAlwaysMoveOff.onValueChanged.AddListener(OnToggleAlwaysMoveOff);
        ToggleVibrateOn.onValueChanged.AddListener(OnToggleVibrateOn);
        ToggleVibrateOff.onValueChanged.AddListener(OnToggleVibrateOff);
        ToggleEveryplayFaceCamOn.onValueChanged.AddListener(OnToggleEveryplayFaceCamOn);
        ToggleEveryplayFaceCamOff.onValueChanged.AddListener(OnToggleEveryplayFaceCamOff);

        SliderMusic.onValueChanged.AddListener(OnMusicVolumeChanged);
        SliderSound.onValueChanged.AddListener(OnSoundVolumeChanged);
    }

    void OnMusicVolumeChanged(float volume)
    {
        PopupController<ControllerPopupSettings>.Instance.SetMusicVolume(volume);
    }

    void OnSoundVolumeChanged(float volume)
    {
        PopupController<ControllerPopupSettings>.Instance.SetSoundFXVolume(volume);
    }

    void OnToggleTapToMove(bool status)
    {
        // Assigning isOn the value it already has raises no second event. True selects TAP and
        // false selects JOYSTICK, so both toggles of a pair map a switch to the same movement
        // type.
        ToggleTapToMove.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetMovementControls(
            status ? MovementType.TAP : MovementType.JOYSTICK);
    }

    void OnToggleJoystick(bool status)
    {
        ToggleJoystick.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetMovementControls(
            status ? MovementType.JOYSTICK : MovementType.TAP);
    }

    void OnToggleLeftHandedControl(bool isLeft)
    {
        ToggleLeftHanded.isOn = isLeft;
        // Left and right form a pair like the movement toggles: the left toggle turning off and
        // the right toggle turning on both send RIGHT.
        PopupController<ControllerPopupSettings>.Instance.SetControlUI(isLeft
            ? ButtonPositionType.LEFT
            : ButtonPositionType.RIGHT);
    }

    void OnToggleRightHandedControl(bool isRight)
    {
        ToggleRightHanded.isOn = isRight;
        PopupController<ControllerPopupSettings>.Instance.SetControlUI(isRight
            ? ButtonPositionType.RIGHT
            : ButtonPositionType.LEFT);
    }

    void OnToggleAlwaysMoveOn(bool status)
    {
        ToggleAlwaysMoveOn.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetAlwaysMove(status);
    }

    /// <summary>
    /// The Off toggles invert their value: turning Off on sends false for always-move.
    /// </summary>
    void OnToggleAlwaysMoveOff(bool status)
    {
        ToggleAlwaysMoveOff.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetAlwaysMove(!status);
    }

    void OnToggleVibrateOn(bool status)
    {
        ToggleVibrateOn.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetVibration(status);
    }

    /// <summary>
    /// Turning the Off toggle on sends SetVibration(false), so the controller gets the same value
    /// as the On toggle turning off.
    /// </summary>
    void OnToggleVibrateOff(bool status)
    {
        ToggleVibrateOff.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetVibration(!status);
    }

    void OnToggleEveryplayFaceCamOn(bool status)
    {
        ToggleEveryplayFaceCamOn.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetEveryplayFaceCam(status);
    }

    void OnToggleEveryplayFaceCamOff(bool status)
    {
        ToggleEveryplayFaceCamOff.isOn = status;
        PopupController<ControllerPopupSettings>.Instance.SetEveryplayFaceCam(!status);
    }

    void UpdateAccountLinkedUI()
    {
        // The account counts as linked if either service is logged in. With only Facebook logged
        // in, the text reads linked in green, the link buttons are hidden, and the name shows the
        // Facebook label.
        var isSocialLoggedIn = MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService;
        var isFBLoggedIn = MonoSingleton<LoginService>.Instance.IsLoggedInToFacebook;
        var isLoggedIn = isSocialLoggedIn || isFBLoggedIn;
        AccountLinkText.text = isLoggedIn
            ? GetTextValue("GenericSetting_AccountLinked")
            : GetTextValue("GenericSetting_AccountNotLinked");
        AccountLinkText.color = isLoggedIn ? Color.green : Color.red;
        AccountButtonGroup.SetActive(!isLoggedIn);
        AccountNameText.gameObject.SetActive(isLoggedIn);
        // Falls back to the Facebook label whenever the game service is not logged in; when
        // neither is logged in, the name is hidden anyway.
        AccountNameText.text = isSocialLoggedIn ? socialString : fbString;
    }

    public void OnToggleMobileSocialNetwork()
    {
        Debug.Log("MobileSocialNetwork ConnectConfig");
        
            PopupController<ControllerPopupSettings>.Instance.LoginToMobileSocialNetwork();
        
    }

    public void OnToggleFacebookConnect()
    {
        PopupController<ControllerPopupSettings>.Instance.LoginToFacebook();
    }

    public void OnToggleRestorePurchases()
    {
        PopupController<ControllerPopupSettings>.Instance.RestorePurchases();
    }

    public void OnShare()
    {
        PopupController<ControllerPopupSettings>.Instance.OnShare();
    }

    public void OnRateUs()
    {
        PopupController<ControllerPopupSettings>.Instance.OnRateUs();
    }

    public void OnOpenSupport()
    {
        PopupController<ControllerPopupSettings>.Instance.OnOpenSupport();
    }

    public void OnCloseSettings()
    {
        PopupController<ControllerPopupSettings>.Instance.OnCloseSettings();
    }

    public void SetEveryplayFaceCam(bool enable)
    {
        // Sets both sides of the pair so that exactly one of them is on.
        ToggleEveryplayFaceCamOn.isOn = enable;
        ToggleEveryplayFaceCamOff.isOn = !enable;
    }

    /// <summary>
    /// Both volumes default to 1.0 when omitted.
    /// </summary>
    public void SetVolumeLevel(float musicVol = 1.0f, float soundVol = 1.0f)
    {
        SliderMusic.value = musicVol;
        SliderSound.value = soundVol;
    }

    public void SetControlType(MovementType mType)
    {
        // Each toggle is on only for its own type; any other value turns both off.
        ToggleJoystick.isOn = mType == MovementType.JOYSTICK;
        ToggleTapToMove.isOn = mType == MovementType.TAP;
    }

    public void SetButtonPosition(ButtonPositionType type)
    {
        ToggleLeftHanded.isOn = type == ButtonPositionType.LEFT;
        ToggleRightHanded.isOn = type == ButtonPositionType.RIGHT;
    }

    public void SetAlwaysMoveOn(bool flag)
    {
        ToggleAlwaysMoveOn.isOn = flag;
        ToggleAlwaysMoveOff.isOn = !flag;
    }

    public void SetVibration(bool isOn)
    {
        ToggleVibrateOn.isOn = isOn;
        ToggleVibrateOff.isOn = !isOn;
    }

    public void OnFacebookLoggedIn(bool isLoggedIn)
    {
        // Hides the Facebook login button once logged in.
        FacebookLoginObject.gameObject.SetActive(!isLoggedIn);
        UpdateAccountLinkedUI();
    }

    public void OnSocialLoggedIn(bool isLoggedIn)
    {
        SocialLoginObject.SetActive(!isLoggedIn);
        // Clears the listeners added in code before adding ConnectToFacebook, so repeated calls
        // leave a single listener of that kind.
        FacebookLoginObject.onClick.RemoveAllListeners();
        FacebookLoginObject.onClick.AddListener(
            PopupController<ControllerPopupSettings>.Instance.ConnectToFacebook);
        FacebookButtonText.text = MonoSingleton<LoginService>.Instance.IsLoggedInToSocialService
            ? LanguageManager.Instance.GetTextValue("Friend_Connect")
            : LanguageManager.Instance.GetTextValue("Friend_FacebookConnect");
        UpdateAccountLinkedUI();
    }

    public void SwitchRestorePurchaseOff()
    {
        // Hides restore purchases; the share row's visibility follows isDeviceBuild.
        RestorePurchaseObject.SetActive(false);
        ShareObject.SetActive(isDeviceBuild);
    }

    public void SetEveryplaySupported(bool isSupport)
    {
        // Hides the parent of the face-cam label, which takes the whole row with it.
        EveryplayFaceCamText.transform.parent.gameObject.SetActive(isSupport);
    }

    private void SetupUI()
    {
        ControlGroup.SetActive(isDeviceBuild);
        ControlUIGroup.SetActive(isDeviceBuild);
        VibrateGroup.SetActive(isDeviceBuild);
        EveryPlayGroup.SetActive(isDeviceBuild);
        RestorePurchaseObject.SetActive(isDeviceBuild);
        ShareObject.SetActive(isDeviceBuild);
        RateUsObject.SetActive(isDeviceBuild);

        // Keeps the background width and sets only its height.
        BGImage.sizeDelta = new Vector2(BGImage.sizeDelta.x, isDeviceBuild ? 540 : 450);
    }
}
