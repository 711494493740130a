// Part of the stand-in for the game's servers: linking Facebook to the signed-in account
// (CM_UPDATE_FACEBOOK_ID, sent whenever the client's Facebook connection is confirmed) and the
// Facebook-connect reward, paid once an account.
using System.Linq;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Links the Facebook user to the account, so a later Facebook sign-in finds it, unless
        /// another account holds that user; the account's first link pays the settings' connect bonus.
        /// </summary>
        [PacketHandler]
        private void OnUpdateFacebookId(Connection connection, CM_UPDATE_FACEBOOK_ID packet)
        {
            var account = connection.Account;
            if (string.IsNullOrEmpty(packet.facebookId) || Accounts.All.Any(a => a != account && a.FacebookId == packet.facebookId))
            {
                Log.Warn(connection + ": Facebook user " + packet.facebookId + " not linked");
                return;
            }
            account.FacebookId = packet.facebookId;
            if (account.ReceivedFbConnectBonus)
            {
                return;
            }
            account.ReceivedFbConnectBonus = true;
            account.Coins += Data.settings.FBConnectBonus;
            connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
            connection.Send(new SM_FB_CONNECT_REWARD());
        }
    }
}
