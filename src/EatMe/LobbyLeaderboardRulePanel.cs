/*
 * Shows or hides the rule panel through its CanvasGroup while leaving the GameObject active.
 */
using UnityEngine;

namespace EatMe
{
	namespace Leaderboard
	{
		public class LobbyLeaderboardRulePanel : MonoBehaviour
		{
			public CanvasGroup canvasGroup;

			public void SetActive(bool flag)
			{
				canvasGroup.alpha = flag ? 1 : 0;
				canvasGroup.interactable = flag;
				canvasGroup.blocksRaycasts = flag;
			}
		}
	}
}
