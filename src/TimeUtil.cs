/*
 * Formats a number of seconds as text in three styles: zero-padded hh:mm:ss; a short form with
 * hours, minutes and seconds; and a short form that starts from days. The short forms show at most
 * two units, the largest non-zero unit and the next non-zero one after it.
 */
using UnityEngine;

public static class TimeUtil
{


    public static string GetStandardTimeStringBySec(float sec)
    {
        // Hours are not wrapped at 24, so 90000 seconds gives 25.
        int hours = Mathf.FloorToInt(sec / 60F / 60F);
        int mins = Mathf.FloorToInt(sec / 60F % 60F);
        int secs = Mathf.FloorToInt(sec % 60F);
        // 3725 seconds gives hours 1, minutes floor(62.08 % 60) = 2 and seconds 5, so the result
        // is "01:02:05".
        return string.Format("{0:00}:{1:00}:{2:00}", hours, mins, secs);
    }
    public static string GetHMSTimeStringBySec(float sec)
    {
        int hours = Mathf.FloorToInt(sec / 60F / 60F);
        int mins = Mathf.FloorToInt(sec / 60F % 60F);
        int secs = Mathf.FloorToInt(sec % 60F);
        // 3725 gives "1h 2m", with the seconds dropped. 3605 gives "1h 5s", and 7200 gives "2h".
        if (hours > 0)
        {
            if (mins > 0)
            {
                return string.Format("{0}h {1}m", hours, mins);
            } else if (secs > 0)
            {
                return string.Format("{0}h {1}s", hours, secs);
            } else
            {
                return string.Format("{0}h", hours);
            }
        } else if (mins > 0)
        {
            if (secs > 0)
            {
                return string.Format("{0}m {1}s", mins, secs);
            }
            else
            {
                return string.Format("{0}m", mins);
            }
        } else
        {
            // Zero or fractional input below one second gives "0s".
            return string.Format("{0}s", secs);
        }
    }

    public static string GetDHMSTimeString(float sec)
    {
        int days = Mathf.FloorToInt(sec / 60F / 60F / 24F);
        // Hours wrap at 24 here because days take the rest.
        int hours = Mathf.FloorToInt(sec / 60F / 60F % 24F);
        int mins = Mathf.FloorToInt(sec / 60F % 60F);
        int secs = Mathf.FloorToInt(sec % 60F);
        // 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second, which prints as "1d 1h". 86460
        // gives "1d 1m".
        if (days > 0)
        {
            if (hours > 0)
            {
                return string.Format("{0}d {1}h", days, hours);
            }
            else if (mins > 0)
            {
                return string.Format("{0}d {1}m", days, mins);
            }
            else if (secs > 0)
            {
                return string.Format("{0}d {1}s", days, secs);
            }
            else
            {
                return string.Format("{0}d", days);
            }
        } else if (hours > 0)
        {
            if (mins > 0)
            {
                return string.Format("{0}h {1}m", hours, mins);
            } else if (secs > 0)
            {
                return string.Format("{0}h {1}s", hours, secs);
            } else
            {
                return string.Format("{0}h", hours);
            }
        } else if (mins > 0)
        {
            if (secs > 0)
            {
                return string.Format("{0}m {1}s", mins, secs);
            }
            else
            {
                return string.Format("{0}m", mins);
            }
        } else
        {
            // Reached only when there are no days, hours or minutes, so 45.9 gives "45s".
            return string.Format("{0}s", secs);
        }
    }
}
