/*
 * Carries a flat block of client settings as bools, floats and ints, with no counts, prefixes or
 * nesting. The payload has no field tags, so the reader finds each value only from the values that
 * come before it. ReadPacketData and WritePacketData must list the fields in exactly the same
 * order and with the same types. Adding, removing or retyping a field means changing both methods
 * together.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    public class SM_GAME_SETTINGS : Packet
    {
        /// <summary>
        /// The fields are declared in wire order, which makes it easy to check each method against
        /// this list line by line.
        /// </summary>
        public bool DefaultControlsFixedJoystick;
        public bool DefaultAlwaysMove;
        public bool DefaultShowButtons;
        /// <summary>
        /// The volumes travel as raw floats, and neither method checks or clamps their range.
        /// </summary>
        public float DefaultMusicVol;
        public float DefaultSoundVol;
        public bool DefaultControlsJoystick;
        public int MinScoreToShowBanner;
        /// <summary>
        /// The timing values are plain ints. Their names carry the units, and no conversion happens
        /// in this class.
        /// </summary>
        public int PoorConnectionMs;
        public int ShowAddEventIntervalSec;
        public bool RespawnByVideoAds;
        public bool ContinueUseNoButton;
        public int FBConnectBonus;
        /// <summary>
        /// This cost is the only float among the economy values. Changing it to an int would shift
        /// every field after it.
        /// </summary>
        public float OpenFishBowlPerMinuteCost;
        public int continueCountdownSec;
        public int fbFriendInviteChipReward;
        public int fbFriendInvitePremiumReward;
        public int referralsChipLimitReward;
        public int referralsPremiumLimitReward;
        public int referralLimit;
        public int shellsForWatchingVideo;
        public int fbFriendsLimit;
        public bool pooTutorialOn;
        public int maxTournamentTickets;
        /// <summary>
        /// The two chance values are plain ints, and neither side of the packet checks their
        /// bounds.
        /// </summary>
        public int friendsPopupChance;
        public int noFriendsPopupChance;
        public int watchingVideoDailyLimit;
        /// <summary>
        /// Only position counts on the wire, so renaming this field would not change the format.
        /// </summary>
        public bool christmaxTimeOn;
        public int FreeFishBowlOpenMinutes;
        public int SpeedUpFishBowlByVideoMinutes;
        public int tournamentJoinDisabledMinutes;
        public int giftInboxSize;

        /// <summary>
        /// Each call consumes one fixed-size value, so every field's offset depends on all the
        /// fields before it. For example, DefaultMusicVol starts right after exactly three bools.
        /// </summary>
        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            DefaultControlsFixedJoystick = protocol.ReadBool(buffer);
            DefaultAlwaysMove = protocol.ReadBool(buffer);
            DefaultShowButtons = protocol.ReadBool(buffer);
            DefaultMusicVol = protocol.ReadFloat(buffer);
            DefaultSoundVol = protocol.ReadFloat(buffer);
            DefaultControlsJoystick = protocol.ReadBool(buffer);
            MinScoreToShowBanner = protocol.ReadInt(buffer);
            PoorConnectionMs = protocol.ReadInt(buffer);
            ShowAddEventIntervalSec = protocol.ReadInt(buffer);
            RespawnByVideoAds = protocol.ReadBool(buffer);
            ContinueUseNoButton = protocol.ReadBool(buffer);
            FBConnectBonus = protocol.ReadInt(buffer);
            OpenFishBowlPerMinuteCost = protocol.ReadFloat(buffer);
            continueCountdownSec = protocol.ReadInt(buffer);
            fbFriendInviteChipReward = protocol.ReadInt(buffer);
            fbFriendInvitePremiumReward = protocol.ReadInt(buffer);
            referralsChipLimitReward = protocol.ReadInt(buffer);
            referralsPremiumLimitReward = protocol.ReadInt(buffer);
            referralLimit = protocol.ReadInt(buffer);
            shellsForWatchingVideo = protocol.ReadInt(buffer);
            fbFriendsLimit = protocol.ReadInt(buffer);
            pooTutorialOn = protocol.ReadBool(buffer);
            maxTournamentTickets = protocol.ReadInt(buffer);
            friendsPopupChance = protocol.ReadInt(buffer);
            noFriendsPopupChance = protocol.ReadInt(buffer);
            watchingVideoDailyLimit = protocol.ReadInt(buffer);
            christmaxTimeOn = protocol.ReadBool(buffer);
            FreeFishBowlOpenMinutes = protocol.ReadInt(buffer);
            SpeedUpFishBowlByVideoMinutes = protocol.ReadInt(buffer);
            tournamentJoinDisabledMinutes = protocol.ReadInt(buffer);
            giftInboxSize = protocol.ReadInt(buffer);
        }

        /// <summary>
        /// Writes the same thirty-one values in the sequence ReadPacketData expects; the order of
        /// these calls is the wire format.
        /// </summary>
        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteBool(buffer, DefaultControlsFixedJoystick);
            protocol.WriteBool(buffer, DefaultAlwaysMove);
            protocol.WriteBool(buffer, DefaultShowButtons);
            protocol.WriteFloat(buffer, DefaultMusicVol);
            protocol.WriteFloat(buffer, DefaultSoundVol);
            protocol.WriteBool(buffer, DefaultControlsJoystick);
            protocol.WriteInt(buffer, MinScoreToShowBanner);
            protocol.WriteInt(buffer, PoorConnectionMs);
            protocol.WriteInt(buffer, ShowAddEventIntervalSec);
            protocol.WriteBool(buffer, RespawnByVideoAds);
            protocol.WriteBool(buffer, ContinueUseNoButton);
            protocol.WriteInt(buffer, FBConnectBonus);
            protocol.WriteFloat(buffer, OpenFishBowlPerMinuteCost);
            protocol.WriteInt(buffer, continueCountdownSec);
            protocol.WriteInt(buffer, fbFriendInviteChipReward);
            protocol.WriteInt(buffer, fbFriendInvitePremiumReward);
            protocol.WriteInt(buffer, referralsChipLimitReward);
            protocol.WriteInt(buffer, referralsPremiumLimitReward);
            protocol.WriteInt(buffer, referralLimit);
            protocol.WriteInt(buffer, shellsForWatchingVideo);
            protocol.WriteInt(buffer, fbFriendsLimit);
            protocol.WriteBool(buffer, pooTutorialOn);
            protocol.WriteInt(buffer, maxTournamentTickets);
            protocol.WriteInt(buffer, friendsPopupChance);
            protocol.WriteInt(buffer, noFriendsPopupChance);
            protocol.WriteInt(buffer, watchingVideoDailyLimit);
            protocol.WriteBool(buffer, christmaxTimeOn);
            protocol.WriteInt(buffer, FreeFishBowlOpenMinutes);
            protocol.WriteInt(buffer, SpeedUpFishBowlByVideoMinutes);
            protocol.WriteInt(buffer, tournamentJoinDisabledMinutes);
            protocol.WriteInt(buffer, giftInboxSize);
        }
    }
}
