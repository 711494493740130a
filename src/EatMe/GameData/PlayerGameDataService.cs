/*
 * Keeps the local player's data in GameDataContainer in step with the server and tells listeners
 * when it changes. Packet handlers are registered on initialization and copy server values into
 * the container. Coin, premium currency and trophy values go through private Update helpers that
 * write the value and then raise the matching event. Local changes, such as renaming or counting a
 * finished game, update the container first and then raise OnPlayerInfoUpdated. The mode selection
 * popup listens to that event to refresh its lock states.
 */
using System;

using BranoVex.Util;
using BranoVex.Network;
using BranoVex.Network.Packets;

using Calleza.Enums;
using Calleza.Packets;

using EatMe.Character;
using EatMe.Config;
using EatMe.Scripts.GameData;
using EatMe.Analytics;
using EatMe.Profile;
using EatMe.Movement;

namespace EatMe.GameData
{
    public class PlayerGameDataService : Singleton<PlayerGameDataService>
    {
        // Constants
        const short FishArcadeTicketItemId = 30000;

        // Events
        public event Action OnPlayerCoinUpdated = delegate { };
        /// <summary>
        /// Like the coin event above, these start with an empty delegate so they can be raised
        /// without a null check. The two below have none, and OnPlayerItemPreUpdate is null-checked
        /// before it is raised.
        /// </summary>
        public event Action OnPlayerPremiumCurrencyUpdated = delegate { };
        public event Action OnPlayerTrophiesUpdated = delegate { };
        public event Action OnPlayerTicketUpdated = delegate { };
        public event Action OnPlayerInfoUpdated = delegate { };
        public event Action OnPlayerStatsUpdated;
        public event Action<short, short> OnPlayerItemPreUpdate;

        // Public Propterties
        public int GamePlayedCount { get { return GameDataContainer.PlayerData.PlayerStats.gamesPlayed; } }

        // Initialization
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this instance with the server so that its [PacketListener] methods receive
            // packets.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        // Events
        [PacketListener]
        void OnReceivedProfileInfo (SM_PROFILE_RESPONSE packet)
        {
            // Profile responses can be for any player, and only the local player's own profile
            // replaces the stored stats.
            if (packet.publicInfo.uniqueId == GameDataContainer.PlayerData.PlayerId)
            {
                GameDataContainer.PlayerData.PlayerStats = packet.stats;
            }
        }

        // Events
        [PacketListener]
        void OnReceivePlayerInfo(SM_PLAYER_INFO packet)
        {
            Debug.Log(string.Format("[OnReceivePlayerInfo] id:{0}, coin:{1} gamesPlayed:{2}", packet.playerId, packet.chips, packet.playerStats.gamesPlayed));

            // Stats
            GameDataContainer.PlayerData.PlayerStats = packet.playerStats;

            TapjoyUnity.Tapjoy.SetUserID( packet.playerId.ToString() );

            GameDataContainer.PlayerData.PlayerId                    = packet.playerId;
            GameAnalyticsSDK.GameAnalytics.SetCustomId(packet.playerId.ToString());

            GameDataContainer.PlayerData.ReceivedFbConnectBonus      = packet.receivedFbConnectBonus;
            GameDataContainer.PlayerData.PremiumCurrency             = packet.premiumCurrency;

            GameDataContainer.PlayerData.Name                        = packet.playerName;

            GameDataContainer.PlayerData.TotalFriendReferrals        = packet.referralRewardCnt;
            GameDataContainer.IsTestUser                             = packet.testPlayer;
            GameDataContainer.PlayerData.TotalOpenedFishBowls        = packet.totalOpenedFishbowls;
            GameDataContainer.PlayerData.TotalStarsCollected          = packet.awards;
            GameDataContainer.PlayerData.Region                      = packet.region;

            // Stats were stored above, so the trophy update writes into the packet's stats. These
            // helpers raise the coin, premium currency and trophy events before
            // OnPlayerInfoUpdated fires.
            UpdateCoins(packet.chips);
            UpdatePremiumCurrency(packet.premiumCurrency);
            UpdateTrophies(packet.playerStats.trophies, false);

            // This class only ever turns ads off, and nothing in it sets AdsEnabled back to true.
            if (!packet.displayAds)
            {
                Debug.Log("Disabling ads via SM_PLAYER_INFO!");
                DisableAds();
            }
            OnPlayerInfoUpdated();
            
            // Analytics
            AnalyticsService.Instance.UpdateDimension01(DimensionRange.ToRangedString(packet.playerStats.gamesPlayed));
            AnalyticsService.Instance.UpdateDimension02(DimensionRange.ToRangedString(packet.playerStats.topOneCnt));

            // The name from SM_PLAYER_INFO is shown first and is replaced by the profile's display
            // name when the request answers, so OnPlayerInfoUpdated can fire twice for one packet.
            ProfileService.Instance.RequestProfileInfo(packet.playerId, profile => {
                GameDataContainer.PlayerData.Name = profile.publicInfo.displayName;
                OnPlayerInfoUpdated();
            }, null);
        }

        public void SetMovementType(MovementType movementType)
        {
            ConfigService.Instance.SetPlayerPref(ConfigNames.DEFAULT_CONTROLS, movementType);
        }

        public void SetName(string name)
        {
            // The name changes locally, and listeners are told, before the server has replied.
            GameDataContainer.PlayerData.Name = name;

            var packet = new CM_SET_PLAYER_NAME();
            packet.name = name;

            Server.INSTANCE.SendPacket( packet );
            OnPlayerInfoUpdated();
        }

        [PacketListener]
        void OnDisableAds(SM_HIDE_ADS packet)
        {
            Debug.Log("Disabling ads via SM_HIDE_ADS!");
            DisableAds();
        }

        private void DisableAds()
        {
            GameDataContainer.AdsEnabled = false;
        }

        [PacketListener]
        void OnCoinCountReceived(SM_CHIPS_UPDATED packet)
        {
            UpdateCoins(packet.chips);
        }

        [PacketListener]
        void OnPremiumCurrencyUpdated(SM_PREMIUM_CURRENCY_UPDATED packet)
        {
            UpdatePremiumCurrency(packet.premiumCurrency);
        }

        [PacketListener]
        void OnItemUpdated(SM_ITEM_INFO packet)
        {
            // Raised before the stored amount changes, so handlers can compare the old count from
            // GetItemCount with the new amount, as the log below does.
            if (OnPlayerItemPreUpdate != null)
                OnPlayerItemPreUpdate(packet.itemId, packet.amount);
            Debug.LogFormat("=== OnItemUpdated {0}: {1} >> {2}", packet.itemId, GetItemCount(packet.itemId), packet.amount);
            GameDataContainer.PlayerData.Items[packet.itemId] = packet.amount;

            Singleton<EatMe.FishCollection.FishCollectionService>.Instance.ForceUpdateFishWithItem(packet.itemId);
            // Only the arcade ticket item raises the ticket event, so an update of item 30000 to
            // amount 4 fires it and an update of any other id does not.
            if (packet.itemId == FishArcadeTicketItemId)
                OnPlayerTicketUpdated();
        }

        public int GetItemCount(short itemId)
        {
            int count;
            // Unknown ids count as 0, so EnoughItem for an item never received is true only for an
            // amount of 0 or less.
            return (GameDataContainer.PlayerData.Items.TryGetValue(itemId, out count))
                       ? count
                       : 0;
        }

        public bool EnoughItem(short itemId, int amount)
        {
            return GetItemCount(itemId) >= amount;
        }

        public bool EnoughCoin(Int32 coin)
        {
            return GameDataContainer.PlayerData.coin >= coin;
        }

        private void UpdateCoins(Int64 coins)
        {
            GameDataContainer.PlayerData.coin = coins;            
            OnPlayerCoinUpdated();
        }

        private void UpdatePremiumCurrency(Int64 premiumCurrency)
        {
            GameDataContainer.PlayerData.PremiumCurrency = premiumCurrency;
            OnPlayerPremiumCurrencyUpdated();
        }

        public void UpdateTrophies(int trophies, bool isTournment)
        {
            // Tournament results leave the stored trophies unchanged and raise no event.
            if (isTournment == false)
            {
                GameDataContainer.PlayerData.PlayerStats.trophies = trophies;
                OnPlayerTrophiesUpdated();
            }
        }

        public bool EnoughPremiumCurrency(Int64 premiumCurrenecy)
        {
            return GameDataContainer.PlayerData.PremiumCurrency >= premiumCurrenecy;
        }

        public bool EnoughTickets(Int32 ticketCostForEntry)
        {
            // Tickets are an ordinary item, so this is EnoughItem on the ticket id: with 3 tickets
            // and an entry cost of 5 it returns false.
            return EnoughItem(FishArcadeTicketItemId, ticketCostForEntry);
        }

        public void SetGamePlayedCount(int count)
        {
            Debug.LogWarningFormat("=== SetGamePlayedCount : {0} >>> {1}", GameDataContainer.PlayerData.PlayerStats.gamesPlayed, count);
            GameDataContainer.PlayerData.PlayerStats.gamesPlayed = count;
            // Raising OnPlayerInfoUpdated makes an open mode selection popup re-check each card's
            // unlock count.
            OnPlayerInfoUpdated();
        }

        public void AddGamePlayedCount()
        {
            // For example, 24 games become 25, which meets the 25-game requirement of the PRACTICE
            // card and unlocks it on the refresh that follows.
            SetGamePlayedCount(GameDataContainer.PlayerData.PlayerStats.gamesPlayed + 1);
        }
    }
}
