/*
 * Decides whether the lobby tutorial is complete. The fish-bowl claim step must be done or not
 * apply, the quest intro tooltip flag must be set, and no tutorial quest may still have rewards
 * waiting to claim.
 */
using UnityEngine;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.Mission;
using BranoVex.Util.TaskManager;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.FishBowl;

namespace EatMe.Tutorial
{
	public class TutorialStateService : Singleton<TutorialStateService>
	{
        public bool IsLobbyTutorialCompleted
        {
            get
            {                
                return (!FishBowlService.Instance.HasTutorialFishBowl
                    || ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_CLAIM_FISH_BOWL))
                    && ConfigService.Instance.GetConfigBool(ConfigNames.TUTORIAL_QUEST_INTRO_TOOLTIP)
                    && !(Singleton<MissionService>.Instance.HasTutorialQuest() && Singleton<MissionService>.Instance.HasQuestsToClaim());
            }
        }
	}
}
