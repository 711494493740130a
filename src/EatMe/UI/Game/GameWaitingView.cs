/*
 * Waiting-for-players screen. Joining names go into a queue and are shown one at a time: a banner
 * slides in, holds, and slides out, then the next queued name follows. The canvas is forced hidden
 * every frame while the game is in the lobby.
 */
using Calleza;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using EatMe.GameState;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Packets;

namespace EatMe.UI.Game
{
	public class GameWaitingView : MonoBehaviour, IView
	{
		private const string WAITING_PLAYER_KEY = "game_waiting_player";
		private const string PLAYER_JOIN_FORMAT_KEY = "game_waiting_player_joined";
		/// <summary>
		/// A name stays at least 1 second when others are waiting and at most 3 seconds otherwise.
		/// </summary>
		private const int SHOW_PLAYER_NAME_SEC_MIN = 1;
		private const int SHOW_PLAYER_NAME_SEC = 3;
		private const float JOINED_MOVE_SEC = 0.25f;

		public CanvasGroup canvasGroup;
		public Text waitingText;
		public Text joinText;
		public Image joined;
		public RectTransform joinedShowPos;
		public RectTransform joinedHidePos;

		private Queue<string> queueNames = new Queue<string>();

		private Coroutine showPlayerNameTask;
		private iTween joinedMoveTween;

		private void Awake()
		{
			waitingText.text = LanguageManager.Instance.GetTextValue(WAITING_PLAYER_KEY);
		}

		private void Update()
		{
			if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
			{
				canvasGroup.alpha = 0;
				canvasGroup.interactable = false;
				canvasGroup.blocksRaycasts = false;
			}
		}

		public void OnPlayerJoined(string playerName)
		{
			queueNames.Enqueue(playerName);
			ShowPlayerName();
		}

		public void SetActive(bool flag)
		{
			canvasGroup.alpha = flag ? 1 : 0;
			canvasGroup.blocksRaycasts = flag;
			canvasGroup.interactable = flag;
		}

		private void ShowPlayerName()
		{
			// A null coroutine reference means no banner is showing, which keeps names from
			// overlapping.
			if(showPlayerNameTask == null && queueNames.Count > 0)
			{
				showPlayerNameTask = StartCoroutine(StartShowPlayerName(queueNames.Dequeue()));
			}
		}

		private IEnumerator StartShowPlayerName(string playerName)
		{
			joinText.text = string.Format(LanguageManager.Instance.GetTextValue(PLAYER_JOIN_FORMAT_KEY), playerName);

			yield return StartCoroutine(FadeIn());

			float timer = 0;
			while(timer < SHOW_PLAYER_NAME_SEC) {
				timer += Time.deltaTime;
				// If more names are queued after 1 second, this one is cut short; otherwise it
				// stays the full 3 seconds.
				if(timer > SHOW_PLAYER_NAME_SEC_MIN && queueNames.Count > 0)
					break;
				yield return null;
			}
			yield return StartCoroutine(FadeOut());

			// Clearing the reference before ShowPlayerName lets the next queued name start.
			showPlayerNameTask = null;
			ShowPlayerName();
		}

		private IEnumerator FadeIn()
		{
			// Moves only the local y to the show anchor's y. Waiting the same 0.25 seconds makes
			// the coroutine end when the slide ends.
			joinedMoveTween = iTween.MoveTo(joined.gameObject, iTween.Hash("islocal", true, "y", joinedShowPos.anchoredPosition.y, "time", JOINED_MOVE_SEC));
			yield return new WaitForSeconds(JOINED_MOVE_SEC);
		}

		private IEnumerator FadeOut()
		{
			joinedMoveTween = iTween.MoveTo(joined.gameObject, iTween.Hash("islocal", true, "y", joinedHidePos.anchoredPosition.y, "time", JOINED_MOVE_SEC));
			yield return new WaitForSeconds(JOINED_MOVE_SEC);
		}
	}
}
