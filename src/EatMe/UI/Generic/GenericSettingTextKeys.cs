/*
 * Holds the localization keys used by the settings screen, grouped as audio, controls, on and off
 * labels, and account and support entries. The struct has only const members, so nothing needs an
 * instance: each key is read as GenericSettingTextKeys.Name and copied into the calling code at
 * compile time.
 */
namespace EatMe.UI.Generic
{
    public struct GenericSettingTextKeys
    {
        public const string SettingTitleKey = "GenericSetting_Title";

        public const string MusicKey = "GenericSetting_Music";
        public const string SoundKey = "GenericSetting_Sound";

        public const string ControlsKey = "GenericSetting_Controls";
        public const string AlwaysMoveKey = "GenericSetting_AlwaysMove";
        public const string VibrateKey = "GenericSetting_Vibrate";

        public const string JoystickKey = "GenericSetting_Joystick";
        public const string TapToMoveKey = "GenericSetting_TapToMove";

        public const string OnKey = "GenericSetting_On";
        public const string OffKey = "GenericSetting_Off";

        public const string RestoreKey = "GenericSetting_Restore";
        public const string SupportKey = "GenericSetting_Support";
        public const string VersionKey = "GenericSetting_Version";
        public const string PlayerIDKey = "GenericSetting_PlayerId";
        public const string PushNotificationKey = "GenericSetting_PushNotification";
        public const string ButtonPositionKey = "GenericSetting_ButtonPosition";
        public const string LeftKey = "GenericSetting_Left";
        /// <summary>
        /// RighttKey is the field name code must use; its value is GenericSetting_Right.
        /// </summary>
        public const string RighttKey = "GenericSetting_Right";
        public const string EveryplayFaceCamKey = "GenericSetting_EveryplayFaceCam";

        public const string AccountLinkedKey = "GenericSetting_AccountLinked";
        public const string AccountNotLinkedKey = "GenericSetting_AccountNotLinked";
        /// <summary>
        /// GameCenterKey and GooglePlayGamesKey lack the GenericSetting_ prefix the other keys
        /// share, so their text entries are named differently.
        /// </summary>
        public const string GameCenterKey = "GameCenter";
        public const string GooglePlayGamesKey = "GooglePlay";
        public const string FacebookKey = "GenericSetting_Facebook";
    }
}
