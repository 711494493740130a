using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.GameData;

namespace EatMe.Scripts.GameData.PlayerData
{
    /// <summary>
    /// The local player as the server last described it (SM_PLAYER_INFO and the packets that
    /// update a part of it).
    /// </summary>
    public class PlayerData
    {
        private const short TournamentTicketItemId = 30000;

        public long PlayerId;
        public string Name = string.Empty;
        public EMAwsRegion Region;

        public long coin;
        public long PremiumCurrency;

        /// <summary>
        /// Empty stats until SM_PLAYER_INFO, so counts read before it are 0.
        /// </summary>
        public EatMePlayerStatsPD PlayerStats = new EatMePlayerStatsPD();

        public bool ReceivedFbConnectBonus;
        public int TotalFriendReferrals;
        public int TotalOpenedFishBowls;
        public int TotalStarsCollected;
        public sbyte GiftCount;
        public TournamentTier TournamentTier = TournamentTier.BRONZE;

        /// <summary>
        /// Item id to amount owned, from SM_ITEM_INFO.
        /// </summary>
        public Dictionary<short, int> Items = new Dictionary<short, int>();

        public int TicketCount
        {
            get
            {
                int count;
                return Items.TryGetValue(TournamentTicketItemId, out count) ? count : 0;
            }
        }
    }
}
