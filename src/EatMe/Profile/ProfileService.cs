/*
 * Requests a player's profile from the server and routes the reply. It goes to the profile popup
 * when the request asked for it, and to at most one pending pair of found and not-found callbacks.
 * Only one pair is held, so a newer RequestProfileInfo replaces an earlier pair before its reply
 * arrives, and either reply clears both.
 */
using System;
using EatMe.Character;
using EatMe.Popup;
using EatMe.PushNotification;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;

namespace EatMe.Profile
{
    public class ProfileService : Singleton<ProfileService>
    {
        /// <summary>
        /// Set per request and cleared once the popup is shown; a not-found reply leaves it set.
        /// </summary>
        private bool showProfilePopup;

        private event Action<SM_PROFILE_RESPONSE> onReceivedProfileInfoEvent;
        private event Action<long> onRecieveProfileNotExistEvent;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The two reply handlers below carry PacketListener and are registered with the server
            // here.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        private void OnReceivedProfileInfo(SM_PROFILE_RESPONSE profileData)
        {
            if (showProfilePopup)
            {
                PopupController<ProfilePopupController>.Instance.Show(profileData.publicInfo, profileData.stats);
                showProfilePopup = false;
            }
            // The not-found callback from the same request is cleared too, so it cannot run later.
            onRecieveProfileNotExistEvent = null;
            if (onReceivedProfileInfoEvent != null)
            {
                onReceivedProfileInfoEvent(profileData);
                onReceivedProfileInfoEvent = null;
            }
        }

        [PacketListener]
        private void OnReceivedProfileNotExistInfo(SM_PROFILE_NOT_EXIST_RESPONSE response)
        {
            // The found callback from the same request is cleared too, so it cannot run later.
            onReceivedProfileInfoEvent = null;
            if (onRecieveProfileNotExistEvent != null)
            {
                onRecieveProfileNotExistEvent(response.uniqueId);
                // The not-found callback runs once and is then cleared.
                onRecieveProfileNotExistEvent = null;
            }
        }

        public void RequestProfileInfo(long playerId, Action<SM_PROFILE_RESPONSE> onReceivedInfo, Action<long> onRecievedNoProfileInfo)
        {
            // Sends the request with showProfilePopup false and then stores the callbacks,
            // replacing any that are still pending.
            RequestProfilePopupInfo(playerId, false);
            onReceivedProfileInfoEvent = onReceivedInfo;
            onRecieveProfileNotExistEvent = onRecievedNoProfileInfo;
        }

        public void RequestProfilePopupInfo(long playerId, bool showProfilePopup = true)
        {
            // Callbacks are not touched here, so any left by an earlier RequestProfileInfo still
            // run on the reply to this request.
            this.showProfilePopup = showProfilePopup;
            Server.INSTANCE.SendPacket(new CM_PROFILE_REQUEST { uniqueId = playerId });
        }
    }
}
