using System.Linq;
using Calleza.Enums;
using Calleza.Packets;
using Xunit;

namespace EatMeTests
{
    [Collection("Game")]
    public class ServerTests
    {
        [Fact]
        public void GuestSignsInAndTheHandshakeEndsInTheLobby()
        {
            using (var peer = ProtocolPeer.Guest())
            {
                var received = peer.Login();
                Assert.Equal(MasterAuthResponse.SUCCESS, Assert.IsType<SM_MASTER_AUTH_RESPONSE>(received.First()).authResponse);
                Assert.Equal(peer.AccountId, received.OfType<SM_PLAYER_INFO>().Single().playerId);
                Assert.Equal(GameState.LOBBY, Assert.IsType<SM_GAME_STATE>(received.Last()).gameState);
            }
        }

        [Fact]
        public void AWrongTokenIsRefused()
        {
            using (var peer = ProtocolPeer.Guest())
            {
                var received = peer.Login(peer.Token + "x");
                Assert.Equal(MasterAuthResponse.FAILED, Assert.IsType<SM_MASTER_AUTH_RESPONSE>(Assert.Single(received)).authResponse);
            }
        }
    }
}
