using BranoVex.Audio;
using BranoVex.Util;
using EatMe.FishCollection;
using EatMe.Scripts.Util;
using SmartLocalization;
using UnityEngine.UI;

namespace Assets.Scripts.SimpleGame.Popup
{
    /// <summary>
    /// Tells the player, at the end of a match, that the selected fish reached a new level.
    /// </summary>
    public class FishSetLeveledUpPopupController : PopupController<FishSetLeveledUpPopupController>
    {
        private const string TitleKey = "FishLeveledUpTitle";
        private const string MsgFormatKey = "FishLeveledUpMsg";

        public Text Title;
        public Text Message;
        public Text LevelText;
        public Button ButtonClose;

        protected override void Awake()
        {
            base.Awake();

            ButtonClose.onClick.AddListener(Hide);
        }

        /// <summary>
        /// The message names the fish and its new level, e.g. "Shark reached level 4".
        /// </summary>
        public void Show(FishSet fishSet)
        {
            Title.text = LanguageManager.Instance.GetTextValue(TitleKey);
            Message.text = string.Format(LanguageManager.Instance.GetTextValue(MsgFormatKey), fishSet.Name, fishSet.Level);
            LevelText.text = fishSet.Level.ToString();

            MonoSingleton<AudioService>.Instance.PlaySound(Sound.Levelup);

            base.Show();
        }
    }
}
