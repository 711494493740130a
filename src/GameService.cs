/*
 * A singleton that receives world and game packets through its [PacketListener] methods and sends
 * them on to UI controllers and its events. It keeps the latest join packet for each player id. It
 * also sends the respawn, back-to-lobby and coin-revive requests to the server. World state
 * packets pick the active panel; while loading, the panel switch waits until loading finishes.
 */
using BranoVex.Network;
using BranoVex.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Calleza.Enums;
using EatMe.Util;
using EatMe.GameOver;
using EatMe.UI.Game;
using Debug = BranoVex.Util.Debug;

public class GameService : Singleton<GameService>
{	
	public event Action<SM_PLAYER_JOINED_WORLD> OnPlayerJoinedWorld;
	public event Action<SM_WORLD_LEADERBOARD> OnGameLeaderboardUpdated;
	public event Action OnGameStarted;

	public GameType GameType;

	private Dictionary<long, SM_PLAYER_JOINED_WORLD> playersInWorld;

	protected override void OnInitialized()
	{
		// The player map exists before the listeners are registered, so join packets always have
		// somewhere to go.
		playersInWorld = new Dictionary<long, SM_PLAYER_JOINED_WORLD>();

		Server.INSTANCE.RegisterPacketListeners(this);

		var continueController = GameContinueController.Instance;
		var gameOverController = EatMe.GameOver.GameOverController.Instance;
		var gameWaitingController = EatMe.UI.Game.GameWaitingController.Instance;
		var gameController = EatMe.UI.Game.GameController.Instance;
		var gameStartController = GameStartController.Instance;
	}

	[PacketListener]
	private void OnResumeGameWithCoinFailed(SM_RESUME_WITH_COINS_FAILED packet)
	{
		Debug.LogWarning("Resume Game with coin failed!!");
		// If resuming with coins fails, a plain respawn request is sent instead.
		RequestRespawn();
	}

	[PacketListener]
	private void OnLeaderboardRefresh(SM_WORLD_LEADERBOARD packet) {
		if(OnGameLeaderboardUpdated != null) {
			OnGameLeaderboardUpdated(packet);
		}

		// The rank and points in the same packet also update the continue screen.
		GameContinueController.Instance.UpdateRank(packet.currentPlayerPosition);
		GameContinueController.Instance.UpdateKills(packet.currentPlayerPoints);
	}

	[PacketListener]
	private void OnWorldGameStateReceived(SM_WORLD_GAME_STATE packet)
	{
		Debug.LogFormat("OnWorldGameStateReceived : {0} , {1}, {2}, {3}", packet.state, packet.startFrame, packet.endFrame, packet.gameType);

		GameType = packet.gameType;

		GameController.Instance.OnGameStateChanged(packet.state);

		// While loading, the panel switch is deferred. The callback unsubscribes itself so it runs
		// only once. Each packet received during loading adds its own callback.
		if(LoadingController.Instance.isLoading) {
			Action callback = null;
			callback = () => {
				HandleWorldGameState(packet);
				LoadingController.Instance.OnLoadingFinishedEvent -= callback;
			};

			LoadingController.Instance.OnLoadingFinishedEvent += callback;
		}
		else {
			HandleWorldGameState(packet);
		}

		// These run at once, whether or not loading is in progress.
		ServiceGameOver.Instance.SetGameType(packet.gameType);
		GameContinueController.Instance.SetGameType(packet.gameType);

		if (packet.state == WorldGameState.COUNTDOWN) {
			GameStartController.Instance.SetGameStartData(packet);
		}
	}

	private void HandleWorldGameState(SM_WORLD_GAME_STATE packet) {
		// For WAITING, COUNTDOWN and STARTED, at most one of these panels is shown. The game HUD
		// also stays hidden while the continue screen is showing.
		GameWaitingController.Instance.SetActive(packet.state == WorldGameState.WAITING);
		GameStartController.Instance.SetActive(packet.state == WorldGameState.COUNTDOWN);
		GameController.Instance.SetActive(packet.state == WorldGameState.STARTED && !GameContinueController.Instance.IsShowing);
	}

	[PacketListener]
	private void OnPlayerJoinWorld(SM_PLAYER_JOINED_WORLD packet)
	{
		Debug.LogFormat("OnPlayerJoinWorld : {0}", packet.name);
		// A repeated id replaces the stored packet, and the event is raised either way.
		if (playersInWorld.ContainsKey(packet.playerId))
		{
			playersInWorld[packet.playerId] = packet;
		}
		else
		{
			playersInWorld.Add(packet.playerId, packet);
		}

		if(OnPlayerJoinedWorld != null) {
			OnPlayerJoinedWorld(packet);
		}
	}

	public void RequestRespawn()
	{
		Debug.Log("cm_resume");
		Server.INSTANCE.SendPacket(new CM_RESUME());
	}

	public void RequestQuit()
	{
		Debug.Log("cm_back_to_lobby");
		Server.INSTANCE.SendPacket(new CM_BACK_TO_LOBBY());
	}

	public void RequestRevive()
	{
		Debug.Log("cm_resume_with_coins");
		Server.INSTANCE.SendPacket(new CM_RESUME_WITH_COINS());
	}

	public void OnGameOver()
	{
		GameContinueController.Instance.OnGameOver();
	}

	/// <summary>
	/// Returns null for an id that has not joined, so callers must check the result.
	/// </summary>
	public SM_PLAYER_JOINED_WORLD GetPlayerData(long playerId)
	{
		SM_PLAYER_JOINED_WORLD playerData;
		if (playersInWorld.TryGetValue(playerId, out playerData))
		{
			return playerData;
		}
		else
		{
			Debug.LogFormat("GetPlayerData Not Found : {0}", playerId);
			return null;
		}
	}
}
