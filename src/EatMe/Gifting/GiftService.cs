/*
 * Client side of gifting: sends give-gift and claim-gift requests to the server and reacts to the
 * packets it sends back. Localized texts are read once at initialization and reused for every
 * response. A successful claim turns all reward entries into one fish bowl popup, while a give
 * response picks an announcement or a modal popup depending on the result. The player's own gift
 * count is written into player data and then broadcast to subscribers.
 */
using System;
using System.Collections.Generic;
using BranoVex.Util;
using BranoVex.EventDispatcher;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Scripts.GameData;
using EatMe.Analytics;
using EatMe.FishBowl;
using EatMe.UI.Announcements;
using SmartLocalization;

namespace EatMe.Gifting
{
    public class GiftService : Singleton<GiftService>
    {
        /// <summary>
        /// Raised with the new count after GameDataContainer.PlayerData.GiftCount has been updated.
        /// </summary>
        public event Action<sbyte> OnSelfGiftCountUpdated; 

        string karmaString;
        string karmaErrorHeading;
        string karmaErrorMessage;
        string noItemMessage;
        string buttonOk;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Registers the [PacketListener] handlers below; responses are not handled without
            // this.
            BranoVex.Network.Server.INSTANCE.RegisterPacketListeners(this);

            // Texts are cached here, so a language change made after initialization does not reach
            // these messages.
            karmaString = LanguageManager.Instance.GetTextValue("Gift_karmaIncreased");
            karmaErrorHeading = LanguageManager.Instance.GetTextValue("Gift_karmaErrorHeading");
            karmaErrorMessage = LanguageManager.Instance.GetTextValue("Gift_karmaErrorMessage");
            noItemMessage = LanguageManager.Instance.GetTextValue("Gift_noItemMessage");
            buttonOk = LanguageManager.Instance.GetTextValue("Button_Ok");
        }

        /// <summary>
        /// Fire and forget; the outcome arrives later in OnReceivedSendGiftResponse.
        /// </summary>
        public void SendGift(long playerId)
        {
            Debug.LogFormat("== sending gift to friend {0}", playerId);

            BranoVex.Network.Server.INSTANCE.SendPacket(new CM_GIVE_GIFT()
            {
                playerId = playerId
            });
        }

        [PacketListener()]
        private void OnReceivedClaimGiftResult(SM_CLAIM_GIFT_RESPONSE packet)
        {
            if(packet.result == GiftResult.SUCCESS)
            {
                // Reward data from every GiftReward in the packet is merged, in packet order, into
                // one list, so a single popup shows the whole claim.
                List<FishBowlRewardData> fishBowlRewardDataList = new List<FishBowlRewardData>();
                foreach(GiftReward giftReward in packet.rewards)
                {
                    fishBowlRewardDataList.AddRange(Singleton<FishBowlService>.Instance.GenerateFishBowlRewardData(giftReward.rewards,
                        FishBowlRarity.GIFT));
                }

                PopupController<FishBowlRewardPopupController>.Instance.Show(fishBowlRewardDataList.ToArray(), FishBowlRarity.GIFT);
            }
            else
            {
                // Any result other than SUCCESS is only logged; the player sees no popup.
                Debug.LogWarningFormat("[GiftService] OnReceivedClaimGiftResult : {0}", packet.result);
            }
        }

        [PacketListener()]
        private void OnReceivedSendGiftResponse (SM_GIVE_GIFT_RESPONSE giveGiftResponse) {

            Debug.LogFormat("Send gift response {0}",giveGiftResponse.result);
            // SUCCESS shows the karma announcement, INVALID shows a modal error popup, and every
            // other result shows the no-item announcement; both announcements use the
            // FISH_NOT_OWNED type.
            if (giveGiftResponse.result == GiftResult.SUCCESS)
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.FISH_NOT_OWNED, karmaString);
            }
            else if(giveGiftResponse.result == GiftResult.INVALID)
            {
                PopupController<GenericPopupController>.Instance.ShowMessage(karmaErrorHeading, karmaErrorMessage, buttonOk);
            }
            else
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.FISH_NOT_OWNED, noItemMessage);
            }

        }

        [PacketListener()]
        private void OnReceivedSelfGiftCount(SM_SELF_GIFT_COUNT packet)
        {
            // The count is stored before the event fires, so handlers that read PlayerData already
            // see the new value.
            GameDataContainer.PlayerData.GiftCount = packet.count;
            if (OnSelfGiftCountUpdated != null)
            {
                OnSelfGiftCountUpdated(packet.count);
            }
        }

        public void ClaimGift()
        {
            // The result comes back as SM_CLAIM_GIFT_RESPONSE and is handled by
            // OnReceivedClaimGiftResult.
            BranoVex.Network.Server.INSTANCE.SendPacket(new CM_CLAIM_GIFT_ITEM());
        }
    }
}
