/*
 * Starts the waiting view hidden and passes each player-joined packet's name from GameService on
 * to it; SetActive forwards visibility to the view.
 */
using Calleza.Packets;
using BranoVex.Util;

namespace EatMe.UI.Game
{
	public class GameWaitingController : SingletonController<GameWaitingController, GameWaitingView>
	{
		protected override void OnInitialized()
		{
			base.OnInitialized();

			SetActive(false);

			GameService.Instance.OnPlayerJoinedWorld += OnPlayerJoinedWorld;
		}

		private void OnPlayerJoinedWorld(SM_PLAYER_JOINED_WORLD packet)
		{
			View.OnPlayerJoined(packet.name);
		}

		public void SetActive(bool flag)
		{
			View.SetActive(flag);
		}
	}
}
