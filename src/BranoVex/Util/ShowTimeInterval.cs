/*
 * Limits how often something shows by wall-clock time: UpdateTimer stores the current time in
 * whole seconds in PlayerPrefs, and ShouldShow is true once more than delayInHours has passed
 * since then. If nothing has been stored, LastTime is 0, so ShouldShow is true right away.
 */
using UnityEngine;

namespace BranoVex.Util
{
    public class ShowTimeInterval
    {
        private const float SECONDS_IN_HOUR = 3600.0f;

        private readonly int delayInHours;
        private readonly string playerPrefKey;

        public ShowTimeInterval(string playerPrefKey, int delayInHours)
        {
            this.delayInHours = delayInHours;
            this.playerPrefKey = playerPrefKey;
        }

        private int LastTime
        {
            get { return PlayerPrefs.GetInt(playerPrefKey, 0); }
            set { PlayerPrefs.SetInt(playerPrefKey, value); }
        }

        public bool ShouldShow()
        {
            // Divided by 1000 and cast to int in the same way as UpdateTimer, so both sides of the
            // comparison use the same unit.
            var currentTime = (int) (DateUtil.CurrentEpocTimeMillis() / 1000L);
            // With delayInHours 2, this needs more than 7200 seconds since the stored time. The
            // sum is computed as a float.
            return LastTime + delayInHours * SECONDS_IN_HOUR < currentTime;
        }

        public void UpdateTimer()
        {
            LastTime = (int) (DateUtil.CurrentEpocTimeMillis() / 1000L);
        }
    }
}
