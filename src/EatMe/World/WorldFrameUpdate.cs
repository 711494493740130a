/*
 * Groups the server packets for one world frame: one-off updates sit in single fields, repeatable
 * events in lists, and only the frame number is fixed at construction.
 */
namespace EatMe.World
{
	using System;
	using System.Collections.Generic;
	using Calleza.Packets;

	public class WorldFrameUpdate
	{
		/// <summary>
		/// The only member the constructor sets; every packet field keeps its default until
		/// something assigns it.
		/// </summary>
		public readonly long frame;

		public SM_WORLD_FRAME_UPDATE UpdateData;
		public List<SM_EATER_TRAPPED> EaterTrappedActions;
		public List<SM_EATER_SPLIT> EaterSplitActions;
		public List<SM_RESUME_MOVEMENT> ResumeMovement;
		public List<SM_SPAWN_FISH_EGG> SpawnNewFishEggs;
		public List<SM_EATER_SPAWNED> SpawnNewEater;
		public List<SM_EATER_LEFT> EaterLeft;
		public List<SM_SPAWN_COIN> SpawnNewCoins;
		public List<SM_EATER_EVOLVED> Evolved;
		[Obsolete]
		public SM_GAME_OVER GameOver;
		public List<SM_SKILL_CAST> SkillCast;
		public SM_ABNORMAL_STATE_UPDATES SkillStateUpdates;
		public SM_DEATH_MATCH_END DeathMatchEnd;
		public SM_SOLAR_FLARE SolarFlare;

		public WorldFrameUpdate(long frame)
		{
			this.frame = frame;
		}
	}
}
