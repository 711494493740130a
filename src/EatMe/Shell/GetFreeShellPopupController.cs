using BranoVex.Util;
using EatMe.Ads;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Shop;
using SmartLocalization;
using UnityEngine.UI;

namespace EatMe.Shell
{
    /// <summary>
    /// Offers free shells for watching a rewarded video: a fully watched video is reported to the
    /// server, which grants the configured shells up to its daily limit.
    /// </summary>
    public class GetFreeShellPopupController : PopupController<GetFreeShellPopupController>
    {
        public Text Title;
        public Text Message;
        public Text WatchVideoText;
        public Button WatchVideoButton;
        public Button ButtonClose;

        protected override void Awake()
        {
            base.Awake();
            WatchVideoButton.onClick.AddListener(OnWatchVideoClicked);
            ButtonClose.onClick.AddListener(Hide);
        }

        /// <summary>
        /// The reward and the video's availability are read at each show.
        /// </summary>
        public override void Show()
        {
            var videoReady = MonoSingleton<AdsService>.Instance.RewardableVideoAdReady;

            Title.text = LanguageManager.Instance.GetTextValue("GetFreeShell_Title");
            Message.text = string.Format(LanguageManager.Instance.GetTextValue("GetFreeShell_Message"),
                MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.WATCH_VIDEO_REWARD));
            WatchVideoText.text = LanguageManager.Instance.GetTextValue(videoReady ? "ShopButton_Video" : "Continue_NoVideoAvailable");
            WatchVideoButton.interactable = videoReady;

            base.Show();
        }

        private void OnWatchVideoClicked()
        {
            Hide();
            MonoSingleton<AdsService>.Instance.ShowRewardableVideoAd(OnVideoWatched);
        }

        private void OnVideoWatched()
        {
            Singleton<ShopService>.Instance.SendSuccessfulVideoAdWatchedEvent();
        }
    }
}
