/*
 * Caches the latest SM_DAILY_REWARD_INFO packet and hands that data to the popup on request.
 * ClaimDailyReward sends a claim only while mayClaimDay is above -1. The SM_CLAIM_DAILY_REWARD
 * reply hides the popup and sets mayClaimDay to -1, so further claims send nothing until a new
 * info packet arrives. Until the first info packet, the fields hold their defaults of 0 and null.
 */
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;

namespace EatMe.DailyReward
{
    public class DailyRewardService : Singleton<DailyRewardService>
    {
        private sbyte mayClaimDay;
        private sbyte totalDaysComeBack;
        private FishBowlTemplate[] rewards;
        private string startDate;
        private string endDate;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The packet listeners receive packets only after this registration.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        private void OnReceivedDailyReward(SM_DAILY_REWARD_INFO dailyRewardInfo)
        {
            this.mayClaimDay = dailyRewardInfo.mayClaimDay;
            this.totalDaysComeBack = dailyRewardInfo.loginDays;
            this.rewards = dailyRewardInfo.rewards;
            this.startDate = dailyRewardInfo.startDate;
            this.endDate = dailyRewardInfo.endDate;
        }

        [PacketListener]
        private void OnReceiveClaim(SM_CLAIM_DAILY_REWARD rewardClaimInfo)
        {
            PopupController<DailyRewardPopupController>.Instance.Hide();
            // Setting -1 makes ClaimDailyReward's guard block any repeat send.
            mayClaimDay = -1;
        }

        public void TryQueueToPromptPopup()
        {
            // Forwards whatever is cached, including the default values if no info packet has
            // arrived yet.
            PopupController<DailyRewardPopupController>.Instance.QueueToShow(mayClaimDay, totalDaysComeBack,rewards, startDate, endDate);
        }

        public void ClaimDailyReward()
        {
            if (mayClaimDay > -1)
            {
                Server.INSTANCE.SendPacket(new CM_CLAIM_DAILY_REWARD());
            }
        }
    }
}
