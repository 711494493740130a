/*
 * Connects the daily reward popup view to DailyRewardService. A claim click, or the Android back
 * button, asks the service to claim and hides the popup. QueueToShow fills the view with reward
 * data and shows it, but only while the fish bowl popup is not visible.
 */
using Calleza.Packets;
using BranoVex.Util;

namespace EatMe.DailyReward
{
    public class DailyRewardPopupController : PopupViewController<DailyRewardPopupController, IDailyRewardPopupView>, IPopupController
    {
        protected override void Awake()
        {
            base.Awake();
            // Subscribed once in Awake, so every claim click on the view routes through
            // OnClickedClaim.
            View.OnClickedClaim += OnClickedClaim;
        }

        private void OnClickedClaim()
        {
            Singleton<DailyRewardService>.Instance.ClaimDailyReward();
            Hide();
        }

        public void QueueToShow(sbyte mayClaimDay, sbyte totalDaysComeBack, FishBowlTemplate[] rewards, string startDate, string endDate)
        {
            // When the fish bowl popup is visible, the request is dropped, and nothing here
            // retries it.
            if (!PopupController<FishBowl.FishBowlPopupController>.Instance.isVisible)
            {
                Debug.Log("====Controller :: QueueToShow ==== mayClaimDay : "+mayClaimDay + " totalDaysComeBack " + totalDaysComeBack);
                // Passes one more than mayClaimDay, so 0 becomes 1. The sbyte is widened to int by
                // the addition.
                View.SetDailyRewardData(mayClaimDay + 1,totalDaysComeBack,rewards,startDate,endDate);
                Show();
                QueueShow();
            }
        }

        /// <summary>
        /// Back acts as a claim rather than a plain dismiss.
        /// </summary>
        public override void OnAndroidBackButtonClicked()
        {
            OnClickedClaim();
        }
    }

}
