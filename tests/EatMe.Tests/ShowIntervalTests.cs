/*
 * Checks the show rules of ShowInterval and ShowTimeInterval. Each test gets a Guid-suffixed key,
 * so no stored count or time from another test or run can leak in.
 */
using System;
using BranoVex.Util;
using UnityEngine;
using Xunit;

namespace EatMeTests
{
    public class ShowIntervalTests
    {
        [Fact]
        public void ShowIntervalShowsEveryIntervalCountsAfterTheFirst()
        {
            var interval = new ShowInterval("test_interval_" + Guid.NewGuid(), 3);
            var shown = new bool[9];
            // Each step asks first and counts afterwards, so the first answer sees the untouched
            // count.
            for (var i = 0; i < shown.Length; i++)
            {
                shown[i] = interval.ShouldShow();
                interval.IncrementCount();
            }
            // Stored counts -1, 0, 1, 2, 3, 4, 1, 2, 3.
            Assert.Equal(new[] { false, true, false, false, true, false, false, false, true }, shown);
        }

        [Fact]
        public void ShowIntervalNeedsEveryExtraFlag()
        {
            var interval = new ShowInterval("test_interval_" + Guid.NewGuid(), 2);
            interval.IncrementCount();
            // With extra flags, ShouldShow is true only when every flag is true, even when the
            // count is due.
            Assert.True(interval.ShouldShow(true, true));
            Assert.False(interval.ShouldShow(true, false));
        }

        [Fact]
        public void ShowTimeIntervalWaitsItsHoursAfterAnUpdate()
        {
            var key = "test_time_interval_" + Guid.NewGuid();
            var interval = new ShowTimeInterval(key, 1);
            // A fresh key has never been updated, so it is due at once.
            Assert.True(interval.ShouldShow());
            interval.UpdateTimer();
            Assert.False(interval.ShouldShow());
            // Lowering the stored value by 3900 moves the last update back far enough for the
            // 1-hour wait to have passed.
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - 3900);
            Assert.True(interval.ShouldShow());
        }
    }
}
