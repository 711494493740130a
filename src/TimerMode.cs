/*
 * Keeps the in-game timer. Each world game state other than WAITING stores the game type and end
 * frame and restarts a one-second repeating task that pushes the value to the game UI. Practice
 * games count up from the seconds since a stored start frame, other games count down the frames
 * left, and a death-match end cancels the task.
 */
using UnityEngine;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.Config;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using Debug = BranoVex.Util.Debug;

public class TimerMode : MonoSingleton<TimerMode>
{
	int endFrameId;
	Task timerTask;

	void Start()
	{
		Server.INSTANCE.RegisterPacketListeners(this);
	}

	public int RemainingSec;
	GameType gameType;

	bool CalculateTime()
	{
		if (gameType == GameType.PRACTICE)
		{
			RemainingSec++;
		}
		else
		{
			// Frames left times the frame duration in ms, floored to seconds; for example, 300
			// frames at 50 ms gives 15.
			RemainingSec = Mathf.FloorToInt((endFrameId - WorldService.Instance.CurrentRenderFrame) * GameDataContainer.WorldData.FrameDuration / 1000.0f);
		}

		BranoVex.Util.Singleton<EatMe.UI.Game.GameController>.Instance.UpdateTimer(RemainingSec);
		// False once a timed game reaches 0 or less; practice always returns true.
		return gameType == GameType.PRACTICE || RemainingSec > 0;
	}

	[PacketListener]
	void OnReceiveWorldGameState(SM_WORLD_GAME_STATE worldGameState)
	{
		// A negative stored start frame means none is recorded yet, so the first state received
		// stores the current frame.
		if (MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.SURVIVAL_START_FRAME) < 0)
			MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SURVIVAL_START_FRAME, WorldService.Instance.CurrentRenderFrame);

		if (BranoVex.Util.Singleton<GameService>.Instance.GameType == GameType.PRACTICE)
		{
			int startFrame = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.SURVIVAL_START_FRAME);
			int endFrame = WorldService.Instance.CurrentRenderFrame;
            // Integer math truncates; for example, 1234 frames at 50 ms gives 61 s.
            int deltaDuration = (endFrame - startFrame) * GameDataContainer.WorldData.FrameDuration / 1000;
            
			Debug.LogWarningFormat("Start: {0}, Current: {1}, Delta: {2}", startFrame, endFrame, deltaDuration);
			MonoSingleton<TimerMode>.Instance.RemainingSec = deltaDuration;
		}

		Debug.LogWarning("================SM_WORLD_GAME_STATE : " + worldGameState.endFrame);
		// The timer is rebuilt for every state other than WAITING: the countdown's end frame is the
		// start, and the match's state then brings its end frame.
		if (worldGameState.state != WorldGameState.WAITING)
		{
			gameType = worldGameState.gameType;
			endFrameId = worldGameState.endFrame;
			// Cancelling first keeps only one timer task running.
			CancelPendingTimerTask();
			timerTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(CalculateTime, 1000, true);
		}
	}

	[PacketListener]
	void OnReceiveMatchEnd(SM_DEATH_MATCH_END deathMatchEnd)
	{
		CancelPendingTimerTask();
	}

	void CancelPendingTimerTask()
	{
		if (timerTask != null && !timerTask.IsCancelled)
		{
			timerTask.Cancel();
		}
	}
}
