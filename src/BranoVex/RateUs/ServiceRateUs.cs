/*
 * Decides when to prompt for a rating, and opens the store page and logs an analytics event when
 * RateUs is called. A prompt needs a high enough score, at least three games played today, a low
 * average ping, a full day since the last reminder and UniRate's own approval. The games-played
 * count is saved per day in PlayerPrefs.
 */
using System;

using EatMe.Analytics;
using EatMe.PingPong;
using EatMe.Util;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;

namespace BranoVex.RateUs
{
	public class ServiceRateUs : Singleton<ServiceRateUs>
	{
		private const float minScore = 50.0f;
		private const int daysInterval = 1;
		private const int gamesPlayedOneDay = 3;
		private const int maxAvgPingMs = 150;

		private int gamesPlayedToday = 0;    
    
		public void RateUs()
		{
            OpenRatePage();
			Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.CLICK_REVIEW_APP);
		} 
        
		public bool ShouldShowRateUs(float score)
		{
			return ShouldShow(score) && UniRate.Instance.ShouldPromptForRating();
		}

		public void UpdateGamesPlayedToday()
		{
			var today = DateTime.Now.DayOfYear;
			// The count resets when the stored day-of-year differs: stored day 100 with count 2
			// gives 3 on day 100 and 1 on day 101.
			if (today == PlayerPrefs.GetInt("rateus_gamesPlayedTodayDay"))
			{
				gamesPlayedToday = PlayerPrefs.GetInt("rateus_gamesPlayedToday");

			}
			else
			{
				gamesPlayedToday = 0;
			}
			gamesPlayedToday++;
			PlayerPrefs.SetInt("rateus_gamesPlayedToday", gamesPlayedToday);
			PlayerPrefs.SetInt("rateus_gamesPlayedTodayDay", today);
			PlayerPrefs.Save();
		}

		private bool ShouldShow(float score)
		{
			// gamesPlayedToday is refreshed only by UpdateGamesPlayedToday, so it stays 0 until
			// that method has been called.
			return score >= minScore &&
			       gamesPlayedToday >= gamesPlayedOneDay &&
			       MonoSingleton<PingPongService>.Instance.AvgPingMs <= maxAvgPingMs &&
                   (UniRate.Instance.lastReminded == DateTime.MaxValue ||
			        (DateTime.Now - UniRate.Instance.lastReminded).Days >= daysInterval);
		}

		private void OpenRatePage()
		{
			Application.OpenURL(GOOGLE_PLAY_URL);
		}

		private const string GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
		private const string APPS_STORE_URL = "https://itunes.apple.com/app/idYOUR_APP_ID";
	}
}
