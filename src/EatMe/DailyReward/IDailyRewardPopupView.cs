using System;
using BranoVex.Util;
using Calleza.Packets;

namespace EatMe.DailyReward
{
    /// <summary>
    /// View contract of the daily reward popup: the claim tap goes out as an event, and the
    /// controller fills in the login days and the reward of each day.
    /// </summary>
    public interface IDailyRewardPopupView : IView
    {
        event Action OnClickedClaim;

        /// <summary>
        /// dayToClaim counts from 1; rewards holds one template per day of the period.
        /// </summary>
        void SetDailyRewardData(int dayToClaim, sbyte totalDaysComeBack, FishBowlTemplate[] rewards, string startDate, string endDate);
    }
}
